/*
 * Turns IMessage objects into bytes and back, with optional encryption on top. SerializeMessage
 * writes the message with a DataContractSerializer bound to GenericMessage and then encrypts the
 * bytes if the IsEncrypted setting is on; DeserializeMessage decrypts first and then reads, so
 * both ends must share the setting. Neither method throws: any failure is logged and null is
 * returned. MessageEventArgs holds a byte array behind a read-only property.
 */
using System;
using System.Linq;
using System.IO;
using System.Runtime.Serialization;
using log4net;
using System.Reflection;
using Messages;
using Security.EncryptionTools;
using NamedPipes.Properties; //we allow namedPipes.dll components to reference the local config values

namespace NamedPipes
{
    [Serializable]
    public class MessageEventArgs
    {      
        private readonly byte[] _Message;

        public MessageEventArgs(byte[] message)
        {      
            _Message = message;
        }

        public byte[] Message
        {
            // Returns the stored array itself, so a receiver that modifies it changes the shared
            // bytes.
            get { return _Message; }     
        }
    }

    public static class MessageSerializers
    {
   
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        

        public static byte[] SerializeMessage(IMessage message)
        {
            byte[] result = null;
            try
            {
                using (var stream = new MemoryStream())
                {
                    // The serializer is bound to GenericMessage, so passing any other IMessage
                    // type makes WriteObject throw, which lands in the catch and yields null.
                    DataContractSerializer serializer = new DataContractSerializer(typeof(GenericMessage));
                    serializer.WriteObject(stream, message);
                    result = stream.ToArray();

                    if (Settings.Default.IsEncrypted)
                    {
                        result = Encryption.Encrypt(result);
                    }

                }
            }
            catch (Exception e)
            {
                log.ErrorFormat("Failed to serialize pipe message: \r\n{0}\r\n->{1}\r\n{2}", e.Message, e.InnerException, e.StackTrace);
            }

            // Null whenever serialization or encryption failed, so callers must check the result
            // before sending.
            return result;
        }

        public static IMessage DeserializeMessage(byte[] bMessage)
        {
            IMessage message = null;
            try
            {
                DataContractSerializer serializer = new DataContractSerializer(typeof(GenericMessage));
                if (Settings.Default.IsEncrypted)
                {
                    using (var stream = new MemoryStream(Encryption.Decrypt(bMessage)))
                    {
                              
                        if(stream.Length == 0) //decryption errors are handled silently, so if the decryption fails the stream is nullified
                        {
                            throw new System.IO.InvalidDataException("Encryption error, credentials mismatch");
                        }
                        // The serializer only produces a GenericMessage, which implements
                        // IMessage, so this cast holds.
                        message = (IMessage)serializer.ReadObject(stream);
                    }
                }
                else
                {

                    using (var stream = new MemoryStream(bMessage))
                    {
                        message = (IMessage)serializer.ReadObject(stream);
                    }
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat("Failed to deserialize pipe message: \r\n{0}\r\n->{1}\r\n{2}", e.Message, e.InnerException, e.StackTrace);
            }

            // Null on any failure, including a null or malformed byte array.
            return message;
        }


    }
}
