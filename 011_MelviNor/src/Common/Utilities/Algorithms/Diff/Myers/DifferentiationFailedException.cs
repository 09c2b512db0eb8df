using System;

namespace MelviNor.Common.Utilities.Algorithms.Diff.Myers
{
    /// <summary>
    /// DifferentiationFailedException ---
    ///		A DifferentiationFailedException exception is raised if the
    ///		Myers' diff algorithm fails (for any reason) in constructing
    ///		a difference path. You should probably just seek sanctuary.
    /// </summary>
    public class DifferentiationFailedException : System.Exception
    {
        ///
        /// <summary> 
        /// A default constructor.
        /// </summary>
        public DifferentiationFailedException() : base() {}

        ///
        /// <summary>
        /// A constructor that takes a <c>String</c> parameter.
        /// </summary>
        ///
        /// <param name="msg"> 
        /// The message provided by the program when the exception is raised.
        /// </param>
        public DifferentiationFailedException(String msg) : base(msg) {}
    }
}
