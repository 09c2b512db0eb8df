/*
 * Pairs an error category with a message for one problem found while parsing launch arguments.
 * Argument subclasses add these to their Error list, and ProtocolHandler passes them back to its
 * caller. NONE is the type Argument's constructor defaults to when no error is given.
 */
using System;

namespace MelviNor.Client.Desktop.Application.Model.ProtocolHandlers
{
    public class ArgumentError
    {
        public ErrorType Type { get; private set; }
        public string LocalizedMessage { get; private set; }

        public enum ErrorType
        {
            NONE,
            MALFORMED_ARGUMENT,
            UNRECOGNIZED_ARGUMENT,
            NUMEROUS_OPTIONS,
            DUPLICATE_OPTIONS,
            INVALID_OPTION,
            DUPLICATE_PARAMETERS,
            INVALID_PATH,
            NUMEROUS_MEETINGS,
            NUMEROUS_AGENDAS,
            INVALID_MEETING,
            INVALID_EMAIL,
            NUMEROUS_MANIFESTS,
            INVALID_ROOM
        }

        public ArgumentError(ErrorType errortype, string message)
        {
            Type = errortype;
            LocalizedMessage = message;
        }
    }
}
