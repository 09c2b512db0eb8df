/*
 * Hosts a named-pipe endpoint that takes argument lists, packs them into a one-row DataSet inside
 * a GenericMessage, and sends them to client pipes found under a shared root name. Connect must
 * run first: it sets the source object, the root and the listening pipe that later sends and
 * receives rely on. Incoming messages are either sync replies for the pending SendMessageSync
 * call, messages for another pipe to be forwarded, or local string/DataSet messages dispatched
 * through Reflector.Invoker or DefaultReceived. Sync sends share the single answ field, so they
 * are serialized under a lock and matched to replies by message id.
 */
using log4net;
using Messages;
using System;
using System.IO;
using System.IO.Pipes;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Data;
using NamedPipes;
using Security.EncryptionTools;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using Security.CertificateVerification;

namespace NamedPipeServer
{
    public class Server : IDisposable
    {
        /// <summary>
        /// Result of the optional forwardmethod hook. Stop drops a message addressed to another
        /// pipe, and Proceed lets MessageForwarder relay it.
        /// </summary>
        public enum ForwardAction
        {
            Proceed,
            Stop
        }

        private NamedPipeStreamServer pipeServer;
        public string pipename { get; private set; }
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType); //keep track of logging informations on the instance of the class
        private object source;

        private string root;
        /// <summary>
        /// Pending reply slot for SendMessageSync. Only one can exist at a time, and
        /// MessageReceived completes it when a reply's MessageId matches answ.messageid.
        /// </summary>
        private NamedPipes.Message_objects.Answer answ;

        public delegate void MessageEvent(object packet, List<Exception> errors);
        public event MessageEvent DefaultReceived;

        public delegate ForwardAction OverridenForward(IMessage message);
        public OverridenForward forwardmethod { get; set; }//populates on server's side, simply return which to return to the client value


        //Dispose, disconnect, meaningful operations to be performed on a complacent server
        private void disconnect()
        {
            // pipeServer stays null until Connect has run, so disposing an unconnected server does
            // nothing.
            if (pipeServer != null)
            {
                pipeServer.Disconnect();
                pipeServer.Dispose();
            }
        }

        //server's announce to any client connected it to be onlne in its pipe
        private void announceNewServer()
        {
            // The value 0 is sent as an Int32 payload. This class's own MessageReceived has no
            // Int32 branch, so such a message reaching this server for its own pipe is ignored.
            int isUp = 0;

            foreach(ToPipe x in NamedPipeExplorer.getClients(root))
            {
                sendSystemMessageAsync(isUp, x.pipeName);
            }

        }

        /// <summary>
        /// Builds a fire-and-forget message carrying a single int, with IsSync and IsCustomInvoker
        /// off, and sends it straight to the named client pipe.
        /// </summary>
        private void sendSystemMessageAsync(int payload, string client)
        {
            GenericMessage message = new GenericMessage();
            message.MessageId = Guid.NewGuid();
            message.Target = client;
            message.Origin = pipename;
            message.MessageType = payload.GetType().Name; // so the other end will know how to decrypt
            message.MessageDateTime = DateTime.Now;
            // RoadMap keys are "hopIndex#timestamp" mapped to the pipe that handled that hop. The
            // sender always writes hop 0, and later hops use the current entry count as their
            // index.
            message.RoadMap = new System.Collections.Generic.Dictionary<string, string>() { { "0#" + message.MessageDateTime.ToString("yyyyMMddHHmmssffff"), pipename }};

            byte[] messageData = null;

            try
            {
                using (var stream = new MemoryStream())
                {
                    DataContractSerializer serializer = new DataContractSerializer(typeof(int));

                    serializer.WriteObject(stream, payload);
                    message.Payload = stream.ToArray();
                }
            }
            catch (Exception ex)
            {
                // On failure the error is logged and Payload is left unset, but the message is
                // still serialized and sent.
                log.ErrorFormat("Failed to serialize int in Server: \r\n{0}\r\n->{1}\r\n{2}", ex.Message, ex.InnerException, ex.StackTrace);
            }

            message.IsCustomInvoker = false;
            message.Errors = new List<Exception>();
            message.IsSync = false;


            messageData = NamedPipes.MessageSerializers.SerializeMessage(message);

            NamedPipes.NamedPipeStreamClient npsc = new NamedPipeStreamClient(client);
            npsc.SendMessage(messageData);
        }

        /// <summary>
        /// Encodes args as one DataTable with a single row inside a DataSet. For args {5, "abc"}
        /// this gives columns arg0 (Int32) and arg1 (String) and one row [5, "abc"]. Each column's
        /// type comes from the element's runtime type, so a null element fails at GetType.
        /// </summary>
        private byte[] messageBuilder(out string messageId, List<Object> args, string clientpipe = null, string delegatename = null, bool isSync = false)
        {
            if (args.Count == 0)
            {
                throw new Exception("Cannot pass a message with no content, please fill in the arguments");
            }

            GenericMessage message = new GenericMessage();
            message.MessageId = Guid.NewGuid();
            messageId = message.MessageId.ToString();
            message.Target = clientpipe;
            message.Origin = pipename;
            message.MessageType = typeof(DataSet).Name; // so the other end will know how to decrypt
            message.MessageDateTime = DateTime.Now;
            message.RoadMap = new System.Collections.Generic.Dictionary<string, string>() { { "0#" + message.MessageDateTime.ToString("yyyyMMddHHmmssffff"), pipename } };

            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            // The table name carries the delegate name to the receiver. Without one it falls back
            // to "generic", and IsCustomInvoker stays false below.
            dt.TableName = (delegatename == null) ? "generic" : delegatename;
            foreach (object x in args)
            {
                dt.Columns.Add("arg" + dt.Columns.Count.ToString(), x.GetType());
            }
            DataRow dr = dt.NewRow();
            int j = 0;
            foreach (object x in args)
            {
                dr[j++] = x;
            }
            dt.Rows.Add(dr);
            ds.Tables.Add(dt);

            try
            {
                var serializer = new DataContractSerializer(typeof(DataSet));
                using (var stream = new MemoryStream())
                {
                    serializer.WriteObject(stream, ds);
                    message.Payload = stream.ToArray();
                }
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Failed to serialize dataset in Server: \r\n{0}\r\n->{1}\r\n{2}", ex.Message, ex.InnerException, ex.StackTrace);
            }

            // Lets the receiver's invoker decide between a named-delegate call and default
            // handling.
            message.IsCustomInvoker = (delegatename != null) ? true : false;
            message.Errors = new List<Exception>();
            message.IsSync = isSync;

            return MessageSerializers.SerializeMessage(message);
        }
        /// <summary>
        /// Overload for callers that do not need the generated message id. Only SendMessageSync
        /// needs the id, to match its reply.
        /// </summary>
        private byte[] messageBuilder(List<Object> args, string clientpipe = null, string delegatename = null, bool isSync = false)
        {
            string msgId;    
            return messageBuilder(out msgId, args, clientpipe, delegatename, isSync);
        }

        #region Background Worker

        private void MessageReceived(object sender, MessageEventArgs args)
        {
            DataSet package = null;

            try
            {

                IMessage message = MessageSerializers.DeserializeMessage(args.Message);

                //the original sender is asked to foward the answer                   
                if (message.Origin == message.Target && message.IsSync && message.IsRetvalSet) //a message must originally be sent within an answer
                {
                    if (message.MessageId.ToString() == answ.messageid)
                    {
                        // A TimeoutException return value does not trigger answ. The waiting
                        // sender is then left to whatever the Answer object does with its timeout.
                        if (!(message.Retval is TimeoutException))
                        {
                            answ.trigger(message.Retval); //trigger event, message.retval holds return value
                        }

                        return;
                    }
                }


                //recipient pipe is present in the message (no external recipient allowed, for new feature add a while cycle)
                if (message.Target != null && message.Target != pipename)
                {
                    if (forwardmethod != null)
                    {
                        if (forwardmethod(message) == ForwardAction.Stop)
                        {
                            return;
                        }
                    }
                    MessageForwarder(message);
                    return;
                }

                // String payloads are decoded as raw UTF-8 bytes, not through
                // DataContractSerializer.
                if (message.MessageType == typeof(string).Name)
                {
                    string packet = Encoding.UTF8.GetString(message.Payload);
                    DefaultReceived(packet, message.Errors); //invoker notified with a packet and the list of errors encountered (in case of direct messaging)
                }
                else if (message.MessageType == typeof(DataSet).Name)
                {
                    
                    using (var stream = new MemoryStream(message.Payload))
                    {
                        var serializer = new DataContractSerializer(typeof(DataSet));
                        package = (DataSet)serializer.ReadObject(stream);
                    }

                    //custom invoker switch
                    Reflector.Invoker invoker = new Reflector.Invoker(); //must be used here since the server knows the name of the current appdomain

                    //out parameter used in case of synchronous messaging
                    object retval;
                    // A false result means no matching procedure was found on source. The DataSet
                    // then falls back to DefaultReceived subscribers, if any.
                    if (!invoker.CustomInvoker(source, package, message.IsCustomInvoker, message.Errors, message.IsSync, out retval)) //invoker was not successful in finding the request procedure in the receiver class
                    {

                        if (DefaultReceived != null) DefaultReceived(package, message.Errors); //default listener can handle the dataset message or route it to other objects using client API
                        //invoker returned errors in handling the packet, results must be displayed

                    }


                    // The reply reuses the received message object. Its MessageId stays the same
                    // so the sender's answ.messageid matches it, a hop is appended to RoadMap, and
                    // the payload is emptied so only Retval travels back.
                    if (message.IsSync && message.MessageType == typeof(DataSet).Name)//is to be invoked only when a dataset message was sent with the issync setting turned on
                    {
                        message.RoadMap.Add(message.RoadMap.Count.ToString() + "#" + DateTime.Now.ToString("yyyyMMddHHmmssffff"), pipename);
                        message.Target = message.Origin;
                        message.Retval = retval;
                        message.IsRetvalSet = true;
                        message.Payload = new byte[0]; //we dont need that anymore

                        byte[] packetToForward = MessageSerializers.SerializeMessage(message);
                        using (NamedPipeStreamClient npsc = new NamedPipeStreamClient(message.Target))
                        {
                            npsc.SendMessage(packetToForward);
                        }
                    }
                    
                    
                }

            }
            catch (Exception e)
            {
                // Any failure in deserializing, invoking or replying ends here and is only logged.
                // No error is sent back to the sender.
                log.InfoFormat("Failes to deserialize message in server:\r\n{0}\r\n->{1}\r\n{2}", e.Message, e.InnerException, e.StackTrace);
                return;
            }
        }

        /// <summary>
        /// Only DataSet messages are relayed. Any other type addressed to a different pipe is
        /// dropped without notice.
        /// </summary>
        private void MessageForwarder(IMessage m)
        {


                if (m.MessageType == typeof(DataSet).Name) //type communicates application interest
                {
                    // With only the origin's "0#…" entry present, this adds "1#…" mapped to this
                    // server's pipe, recording the hop.
                    m.RoadMap.Add(m.RoadMap.Count.ToString() + "#" + DateTime.Now.ToString("yyyyMMddHHmmssffff"), pipename);

                    byte[] forward = MessageSerializers.SerializeMessage(m);



                    NamedPipeStreamClient npsc = new NamedPipeStreamClient(m.Target);
                    npsc.SendMessage(forward); //we try to deliver this until the pipe is available

                }
            

        }
        #endregion
        /// <summary>
        /// Validates the calling assembly and the arguments, then opens the listening pipe and
        /// announces it to existing clients. The returned name is what clients use to reach this
        /// server.
        /// </summary>
        public string Connect(object source, string rootname)
        {

            // The check is made against the assembly that called Connect, not against this
            // library.
            if (!Verificator.IsValid(Assembly.GetCallingAssembly()))
            {
                throw new NoNullAllowedException("This assembly is not allowed to use the pipes, explicitly rejected due to a certificate issue");
            }


            if (source == null)
            {
                throw new NoNullAllowedException("source cannot be null");
            }

            if (rootname == null)
            {
                throw new NoNullAllowedException("rootname cannot be null");
            }

            if (rootname.Length == 0)
            {
                throw new InvalidExpressionException("rootname cannot be empty");
            }

            this.source = source;
            this.root = rootname;
     
            pipeServer = new NamedPipeStreamServer(rootname + "\\" + Environment.UserName + "\\server\\" + Assembly.GetExecutingAssembly().GetName().Name + "\\" + Process.GetCurrentProcess().Id);
            pipeServer.MessageReceived += MessageReceived;

            announceNewServer();
            // The property is read back from the stream server rather than from the composed
            // string above.
            pipename = pipeServer.PipeName;
            return pipename; // return the pipename so that the server can communicate a connection string to the clients which should disclose the name of their pipe
        }

        public List<ToPipe> GetClients()
        {
            return NamedPipeExplorer.getClients(root);
        }

        #region message sending techniques
        /// <summary>
        /// The payload is built once with a null Target and sent unchanged to every client under
        /// root. Receivers handle it locally instead of forwarding it, and no reply is awaited.
        /// </summary>
        public void Broadcast(List<object> args, string delegatename = null)
        {
            byte[] message = messageBuilder(args, null, delegatename);

            foreach(var x in NamedPipeExplorer.getClients(root))
            {
                NamedPipeStreamClient npsc = new NamedPipeStreamClient(x.pipeName);
                npsc.SendMessage(message);
            }
        }
        /// <summary>
        /// Returns false instead of throwing when there is not exactly one client pipe under root
        /// with this name. Zero matches and duplicate matches are treated alike.
        /// </summary>
        public bool SendMessageAsync(List<object> args, string clientpipe, string delegatename = null)
        {

            if (NamedPipeExplorer.getClients(root).Where(x => x.pipeName == clientpipe).Count() != 1)
            {
                //exception not held in memory, voiding this policy, just returning the result since no exception is thrown by the function
                return false;
            }

            var message = messageBuilder(args, clientpipe, delegatename);

            NamedPipeStreamClient npsc = new NamedPipeStreamClient(clientpipe);
            npsc.SendMessage(message);

            return true;
        }

        /// <summary>
        /// Sends with IsSync set and blocks until the receiver's reply arrives through
        /// MessageReceived. The return value is the Retval the receiver's invoker produced.
        /// </summary>
        public object SendMessageSync(List<object> args, string clientpipe, string delegatename, int timeout = 3000)
        {
            if (args.Count == 0)
            {
                throw new Exception("Cannot pass a message with no content, please fill in the arguments");
            }

            if (NamedPipeExplorer.getClients(root).Where(x => x.pipeName == clientpipe).Count() != 1)
            {
                throw new Exception("No endpoint has been found");
            }

            var aliveness = false;
            // With a null clientpipe, aliveness is judged by whether a server is online under root
            // instead of by the client list.
            if (clientpipe == null)
            {
                aliveness =  NamedPipeExplorer.isServerOnline(root);
            }
            else
            {
                aliveness = NamedPipeExplorer.getClients(root).Where(x => x.pipeName == clientpipe).Count() == 1;
            }

            if (!aliveness)
            {
                throw new Exception("The endpoint defined does not exist");
            }

            
            string msgId;
            var message = messageBuilder(out msgId, args, clientpipe, delegatename, true);
            // The lock keeps a second sync call from overwriting answ while a reply is pending,
            // since MessageReceived matches replies against this one field.
            lock (this)
            {
                // The Answer is created before the message is sent so that a fast reply finds the
                // matching id.
                answ = new NamedPipes.Message_objects.Answer(timeout, msgId);
                AutoResetEvent waitHandle = new AutoResetEvent(false);
               
                answ.TaskCompleted += ((object sender, EventArgs e) => {
                    waitHandle.Set();
                });

                NamedPipeStreamClient npsc = new NamedPipeStreamClient(clientpipe);
                npsc.SendMessage(message);
                
                // WaitOne has no timeout of its own. Returning depends on answ raising
                // TaskCompleted, and the timeout value is handed only to the Answer.
                waitHandle.WaitOne();
                return (answ.retval);
            }
        }

        #endregion


        /// <summary>
        /// Releases the listening pipe through disconnect. Outgoing client connections are created
        /// per send and are not tracked here.
        /// </summary>
        public void Dispose()
        {
            disconnect();
        }
    }
}
