namespace MelviNor.Common.Utilities.Algorithms.Diff.Myers
{
    /// <summary>
    /// Each PathNode instance is the bottom-most element in a singly linked list
    /// representing a path thru the the edit-graph. There are two subclasses of PathNode:
    /// DiffNode and Snake. DiffNode represents a basic edit action - inserting or deleting
    /// a symbol - in the edit-graph. Each DiffNode instance records the point in the file
    /// where the action occurs (i,j). Snake represents a diagonal path -
    /// a series of edit actions that match symbols in the two input sequences.
    /// </summary>
    public class DiffNode : PathNode
    {
        ///
        /// <summary>
        /// Constructs a new <c>DiffNode</c> instance for an edit action at
        /// position i in {@link original} and j in {@link revised}. prev
        /// is the previous node on the path when traveling back from the end of {@link original}
        /// and {@link revised}.
        /// </summary>
        ///
        /// <param name="i">
        /// The index into {@link original} of the point where the edit action takes place
        /// or -1 for the whole input file. {@link Snake} is the index of the last symbol matched
        /// in that sequence.
        /// </param>
        ///
        /// <param name="j">
        /// The index into {@link revised} of the point where the edit action takes place
        /// or -1 for the whole input file. {@link Snake} is the index of the last symbol matched
        /// in that sequence.
        /// </param>
        ///
        /// <param name="prev">
        /// The previous node on the path or <c>null</c>.
        /// </param>
        public DiffNode(int i, int j, PathNode prev)
            : base(i, j, prev == null ? null : prev.previousSnake())
        {}

        // added to satisfy the compiler - abstract PathNode class has this abstract method
        public override bool IsSnake()
        {
            // This is hack to get around having abstract methods in our
            // base class...
            return false;
        }
    }
}
