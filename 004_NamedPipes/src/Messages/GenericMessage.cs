/*
 * Holds one pipe message as plain data: an envelope of identity, routing and timing fields, an
 * opaque byte payload, and a group of fields that match the inputs and outputs of
 * Invoker.CustomInvoker (switch, error list, sync flag, return value). Every property reads or
 * writes its backing field directly, with no validation or copying, so reference values such as
 * the road map, payload and error list stay shared with whoever set them. The class is marked
 * Serializable, and MessageSerializers writes it with DataContractSerializer, which for such a
 * type serializes its fields, private ones included, rather than its properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Messages
{
    [Serializable]
    public class GenericMessage : NamedPipes.IMessage
    {
        /// <summary>
        /// Field names here become the element names of the serialized form, so both ends must use
        /// the same names; renaming one stops that value from being read on the other side.
        /// </summary>
        private Guid _messageId;
        private string _origin;
        private string _target;
        private DateTime _messageDateTime;
        /// <summary>
        /// The setter stores the caller's dictionary itself, so later changes to that dictionary
        /// show up in the message.
        /// </summary>
        private Dictionary<string, string> _roadMap;
        private string _messageType;
        /// <summary>
        /// Nothing in this class reads these bytes; a null payload is kept as null.
        /// </summary>
        private byte[] _payload;

        /*
        The variables below are used for remote procedure calling
        Messages like this are unpacked in the receiving end and a local procedure is invoked
        Invoker's procedure parameters must be explicitly declared as once this message is sent from one
        computer to another the clr is stopped, the only thing untouched here is the serialized data
        */
        private bool _isCustomInvoker;
        /// <summary>
        /// Stays null under both constructors unless a list is passed in, so code that appends
        /// errors must assign a list first.
        /// </summary>
        private List<Exception> _errors;
        private bool _isSync;
        private object _retval;
        /// <summary>
        /// Nothing here links this flag to Retval; setting Retval leaves the flag unchanged.
        /// </summary>
        private bool _isRetvalSet;

        #region properties

        public Guid MessageId
        {
            get
            {
                return _messageId;
            }

            set
            {
                _messageId = value;
            }
        }

        public string Origin
        {
            get
            {
                return _origin;
            }

            set
            {
                _origin = value;
            }
        }

        public string Target
        {
            get
            {
                return _target;
            }

            set
            {
                _target = value;
            }
        }

        public DateTime MessageDateTime
        {
            get
            {
                return _messageDateTime;
            }

            set
            {
                _messageDateTime = value;
            }
        }

        public Dictionary<string, string> RoadMap
        {
            get
            {
                return _roadMap;
            }

            set
            {
                _roadMap = value;
            }
        }

        public string MessageType
        {
            get
            {
                return _messageType;
            }

            set
            {
                _messageType = value;
            }
        }

        public byte[] Payload
        {
            get
            {
                return _payload;
            }

            set
            {
                _payload = value;
            }
        }

        public bool IsCustomInvoker
        {
            get
            {
                return _isCustomInvoker;
            }

            set
            {
                _isCustomInvoker = value;
            }
        }

        public List<Exception> Errors
        {
            get
            {
                return _errors;
            }

            set
            {
                _errors = value;
            }
        }

        public bool IsSync
        {
            get
            {
                return _isSync;
            }

            set
            {
                _isSync = value;
            }
        }

        public object Retval
        {
            get
            {
                return _retval;
            }

            set
            {
                _retval = value;
            }
        }

        public bool IsRetvalSet
        {
            get
            {
                return _isRetvalSet;
            }

            set
            {
                _isRetvalSet = value;
            }
        }

        #endregion
        /// <summary>
        /// Leaves every field at its default: Guid.Empty, DateTime.MinValue, false flags and null
        /// references, to be filled through the setters.
        /// </summary>
        public GenericMessage()
        {

        }

        /// <summary>
        /// Capitalised parameters such as IsSync shadow the properties inside this body, so each
        /// argument is written straight to its field.
        /// </summary>
        public GenericMessage(
                                Guid messageId,
                                string origin,
                                string target,
                                DateTime messageDateTime,
                                Dictionary<string,string> roadMap,
                                string messageType,
                                byte[] payload ,
                                bool IsCustomInvoker ,
                                List<Exception> Errors ,
                                bool IsSync ,
                                object Retval,
                                bool IsRetvalSet 

                             )
        {
            _messageId = messageId;
            _origin = origin;
            _target = target;
            _messageDateTime = messageDateTime;
            _roadMap = roadMap;
            _messageType = messageType;
            _payload = payload;
            _isCustomInvoker = IsCustomInvoker;
            _errors = Errors;
            _isSync = IsSync;
            _retval = Retval;
            _isRetvalSet = IsRetvalSet;
        }

     

    }
}
