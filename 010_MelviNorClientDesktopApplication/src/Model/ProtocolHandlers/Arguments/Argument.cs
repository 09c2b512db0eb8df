/*
 * Base for every parsed launch argument: keeps the raw text, collects ArgumentError entries in
 * Error, and holds parsed sub-values in Targets.
 */
using System.Collections.Generic;
using System.Linq;

namespace MelviNor.Client.Desktop.Application.Model.ProtocolHandlers.Arguments
{
    public class Argument
    {
        public string Original { get; private set; }
        public bool HasError { get { return Error.Any(); } }
        public List<ArgumentError> Error { get; set; } = new List<ArgumentError>();
        public readonly List<object> Targets = new List<object>();

        /// <summary>
        /// An error is recorded only when a message is given; an error type on its own adds
        /// nothing.
        /// </summary>
        internal Argument(string arg, ArgumentError.ErrorType errortype = ArgumentError.ErrorType.NONE, string error = null)
        {
            Original = arg;
            if (error != null)
                Error.Add(new ArgumentError(errortype, error));
        }
    }
}
