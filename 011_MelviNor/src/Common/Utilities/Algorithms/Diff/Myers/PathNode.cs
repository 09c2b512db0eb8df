namespace MelviNor.Common.Utilities.Algorithms.Diff.Myers
{
    /// <summary>
    /// A node of a path thru the edit-graph: the point (i,j) it reaches and the node before it.
    /// Subclasses are <see cref="DiffNode"/> (an insert or delete) and <see cref="Snake"/>
    /// (a run of matching symbols).
    /// </summary>
    public abstract class PathNode
    {
        /// <summary>Position in the original sequence.</summary>
        public readonly int i;

        /// <summary>Position in the revised sequence.</summary>
        public readonly int j;

        /// <summary>The previous node on the path, or <c>null</c> at its start.</summary>
        public readonly PathNode prev;

        protected PathNode(int i, int j, PathNode prev)
        {
            this.i = i;
            this.j = j;
            this.prev = prev;
        }

        public abstract bool IsSnake();

        /// <summary>
        /// True for the start node that lies before the first symbol (-1 in either sequence).
        /// </summary>
        public bool IsBootstrap()
        {
            return i < 0 || j < 0;
        }

        /// <summary>
        /// The nearest snake at or before this node, skipping diff nodes; <c>null</c> when the
        /// path reaches its start first.
        /// </summary>
        public PathNode previousSnake()
        {
            if (IsBootstrap())
                return null;
            if (!IsSnake() && prev != null)
                return prev.previousSnake();
            return this;
        }
    }
}
