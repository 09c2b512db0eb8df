/*
 * Describes a message passed through the library. It carries an id, origin and target strings, a
 * timestamp, a string-to-string RoadMap, a type name and a byte payload, and slots for errors, a
 * sync flag and a return value.
 */
using System;
using System.Collections.Generic;

namespace NamedPipes
{
	public interface IMessage
	{

        Guid MessageId
        {
            get;
            set;
        }

        string Origin
        {
            get;
            set;
        }

        string Target
        {
            get;
            set;
        }

		DateTime MessageDateTime {
            get;
            set;
		}

        Dictionary<string, string> RoadMap
        {
            get;
            set;
        }

        string MessageType
        {
            get;
            set;
        }

        byte[] Payload
        {
            get;
            set;
        }

        bool IsCustomInvoker
        {
            get;
            set;
        }

        List<Exception> Errors
        {
            get;
            set;
        }

        bool IsSync
        {
            get;
            set;
        }

        object Retval
        {
            get;
            set;
        }

        /// <summary>
        /// This flag is separate from Retval, so a null Retval alone does not tell whether a value
        /// was set.
        /// </summary>
        bool IsRetvalSet
        {
            get;
            set;
        }

    }
}
