namespace MelviNor.Common.Utilities.Algorithms.Diff.Myers
{
    /// <summary>
    /// A Snake is a sequence of zero or more characters that match
    /// between original and revised.  A snake can be of zero length.
    /// </summary>
    public class Snake : PathNode
    {
        ///
        /// <summary>
        /// Constructs a new <c>Snake</c> starting at position
        /// <c>i</c> in {@link original} and position <c>j</c> in {@link revised}.
        /// </summary>
        ///
        /// <param name="i">
        /// an <c>int</c> indicating where the snake started in
        /// {@link original}.
        /// </param>
        ///
        /// <param name="j">
        /// an <c>int</c> indicating where the snake started in
        /// {@link revised}.
        /// </param>
        ///
        /// <param name="prev">
        /// the last entry in the path.
        /// </param>
        public Snake(int i, int j, PathNode prev)
            : base(i, j, prev)
        {}

        // satisfy the base class abstract method param.
        public override bool IsSnake()
        {
            // This is hack to get around having abstract methods in our
            // base class...
            return true;
        }
    }
}
