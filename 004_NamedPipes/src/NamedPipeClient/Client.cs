/*
 * Connects this process to a named-pipe network identified by a root name. Connect finds the
 * server pipe through NamedPipeExplorer, opens an outgoing NamedPipeStreamClient to it, and starts
 * a listening NamedPipeStreamServer under a name built from the user, assembly and process.
 * Outgoing calls pack their arguments into a one-row DataSet, serialize it inside a GenericMessage
 * and send it through pipeClient. Incoming messages go to MessageReceived, which completes a
 * pending synchronous call, reconnects to the server, or dispatches a DataSet and, for sync
 * requests, sends the return value back. Connect must run before any send, because it sets root,
 * source, pipename and pipeClient.
 */
using NamedPipes;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Diagnostics;
using System.Threading;

namespace NamedPipeClient
{
    public class Client : IDisposable
    {
        /// <summary>
        /// Inbound listener for this client. It is created only on the first Connect and is
        /// disposed by disconnect.
        /// </summary>
        NamedPipeStreamServer pipeServer = null;
        /// <summary>
        /// Outbound connection that every send goes through, including messages aimed at another
        /// client. It is replaced each time setserver runs.
        /// </summary>
        NamedPipeStreamClient pipeClient = null;
        /// <summary>
        /// Object given to the reflection invoker when an incoming DataSet is dispatched.
        /// </summary>
        object source;
        /// <summary>
        /// Root name used as the prefix for every pipe name and for every NamedPipeExplorer lookup.
        /// </summary>
        string root;
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(
                      System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        public string pipename { get; private set; }
        public delegate void MessageEvent(object packet, List<Exception> errors);
        public event MessageEvent DefaultReceived;
        public delegate void ServerEvent();
        public event ServerEvent ServerUp;
        /// <summary>
        /// The one pending synchronous reply. It is replaced under lock in SendMessageSync and
        /// matched by message id in MessageReceived.
        /// </summary>
        NamedPipes.Message_objects.Answer answ;

        #region private methods
        internal bool IsServerUpAttached
        {
            get
            {
                return ServerUp != null;
            }
        }
        /// <summary>
        /// Uses the server pipe name that NamedPipeExplorer reports for root. If none is reported,
        /// it falls back to root\&lt;user&gt;\server, for example "app\&lt;user&gt;\server" for
        /// root "app". ServerUp is raised only after pipeClient has been replaced.
        /// </summary>
        private void setserver()
        {

            string pipe = NamedPipeExplorer.getServer(root).pipeName;
            if (pipe != null)
            {
                pipeClient = new NamedPipeStreamClient(pipe);
            }
            else
            {
                pipeClient = new NamedPipeStreamClient(root + "\\" + System.Environment.UserName + "\\server");
            }
            if (IsServerUpAttached)
            {
                ServerUp();
            }
        }
        /// <summary>
        /// Each side is checked for null because Connect may never have created it, then
        /// disconnected before it is disposed.
        /// </summary>
        private void disconnect()
        {
            if (pipeServer != null)
            {
                pipeServer.Disconnect();
                pipeServer.Dispose();
            }
            if (pipeClient != null)
            {
                pipeClient.Disconnect();
                pipeClient.Dispose();
            }
        }
        /// <summary>
        /// The arguments become one DataTable row with columns arg0, arg1 and so on, each typed by
        /// the argument's runtime type. For example, args {5, "x"} give arg0 as Int32 and arg1 as
        /// String with the row [5, "x"]. The table is named after delegatename, or "generic" when
        /// it is null. A serialization failure is only logged, so the message is still built and
        /// returned without a payload.
        /// </summary>
        private byte[] messageBuilder(out string messageId, List<object> args, string clientpipe = null, string delegatename = null, bool isSync = false)
        {
            //make packet
            Messages.GenericMessage message = new Messages.GenericMessage()
            {
                MessageId = Guid.NewGuid(),
                Target = clientpipe,
                Origin = pipename,
                MessageType = typeof(DataSet).Name,
                MessageDateTime = DateTime.Now
            };
            // The RoadMap starts with step "0#" plus a timestamp pointing at this pipe. A receiver
            // that replies adds the next numbered step.
            message.RoadMap = new Dictionary<string, string> { { "0#" + message.MessageDateTime.ToString("yyyyMMddHHmmssffff"), pipename } };
            messageId = message.MessageId.ToString();
            DataSet container = new DataSet();
            DataTable table = new DataTable()
            {
                TableName = delegatename == null ? "generic" : delegatename
            };
            foreach (var arg in args)
            {
                // The type comes from arg.GetType(), so a null element throws a
                // NullReferenceException here.
                table.Columns.Add("arg" + table.Columns.Count.ToString(), arg.GetType());
            }
            DataRow row = table.NewRow();
            int d = 0;
            foreach (var arg in args)
            {
                row[d++] = arg;
            }
            table.Rows.Add(row);
            container.Tables.Add(table);
            try
            {
                DataContractSerializer serializer = new DataContractSerializer(typeof(DataSet));
                using (MemoryStream stream = new MemoryStream())
                {
                    serializer.WriteObject(stream, container);
                    message.Payload = stream.ToArray();
                }
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Failed to serialize dataset: \r\n{0}\r\n->{1}\r\n{2}", ex.Message, ex.InnerException, ex.StackTrace);
            }

            // True only when a delegate name was given. The receiver passes this flag on to
            // CustomInvoker.
            message.IsCustomInvoker = delegatename != null;
            message.Errors = new List<Exception>();
            message.IsSync = isSync;
            return MessageSerializers.SerializeMessage(message);
        }
        /// <summary>
        /// Overload for callers that do not need the message id, such as the async send.
        /// </summary>
        private byte[] messageBuilder(List<object> args, string clientpipe = null, string delegatename = null, bool isSync = false)
        {
            string messageId;
            return messageBuilder(out messageId, args, clientpipe, delegatename, isSync);
        }
        /// <summary>
        /// Replies to a sync call are recognized by Origin equal to Target with IsRetvalSet. The
        /// replier creates exactly that shape by copying Origin into Target. A reply that matches
        /// the pending id is consumed here even when its value is a TimeoutException, which is not
        /// passed to trigger. Replies with any other id fall through to normal handling.
        /// </summary>
        private void MessageReceived(object sender, MessageEventArgs args)
        {
            //deserialize
            IMessage message = MessageSerializers.DeserializeMessage(args.Message);

            if (message.Origin == message.Target && message.IsSync && message.IsRetvalSet)
            {
                if (message.MessageId.ToString() == answ.messageid)
                {
                    if (!(message.Retval is TimeoutException))
                    {
                        answ.trigger(message.Retval);
                    }
                    return;
                }
            }
            
            try
            {
                if (message.MessageType == typeof(int).Name)
                {
                    using (MemoryStream stream = new MemoryStream(message.Payload))
                    {
                        int i  = (int)new DataContractSerializer(typeof(int)).ReadObject(stream);
                        // An int payload of 0 makes this client look up the server again and
                        // reopen pipeClient. Any other value is ignored.
                        if (i == 0) setserver();
                    }
                } 
                else if (message.MessageType == typeof(DataSet).Name)
                {
                    DataSet result;
                    using (MemoryStream stream = new MemoryStream(message.Payload))
                    {
                        result = (DataSet)new DataContractSerializer(typeof(DataSet)).ReadObject(stream);
                    }

                    object rcvdretval;
                    // The invoker tries to deliver the DataSet to source. Only when it returns
                    // false is DefaultReceived raised with the DataSet and the message's error
                    // list.
                    if (!new Reflector.Invoker().CustomInvoker(source, result, message.IsCustomInvoker, message.Errors, message.IsSync, out rcvdretval))
                    {

                        if (DefaultReceived != null) DefaultReceived(result, message.Errors);
                    }

                    if (message.IsSync && message.MessageType == typeof(DataSet).Name)
                    {
                        // The new step key uses the current count, so a request that carries only
                        // "0#..." gets "1#...".
                        message.RoadMap.Add(message.RoadMap.Count.ToString() + "#" + DateTime.Now.ToString("yyyyMMddHHmmssffff"), pipename);
                        // Target becomes Origin, which makes the two equal. The sender's
                        // MessageReceived uses that test to spot the reply.
                        message.Target = message.Origin;
                        message.Retval = rcvdretval;
                        message.IsRetvalSet = true;
                        message.Payload = new byte[0];
                        byte[] serialized = MessageSerializers.SerializeMessage(message);
                        // The reply goes through a short-lived client opened on the sender's own
                        // listening pipe, not through pipeClient.
                        using (NamedPipeStreamClient retvalClient = new NamedPipeStreamClient(message.Target))
                        {
                            retvalClient.SendMessage(serialized);
                        }

                    }

                }
            }
            catch (Exception ex)
            {
                // Deserialization and dispatch failures are logged and swallowed, so the listener
                // keeps receiving later messages.
                log.ErrorFormat("Failed to deserialize received message: \r\n{0}\r\n->{1}\r\n{2}", ex.Message, ex.InnerException, ex.StackTrace);
            }
        }
        #endregion
        public List<ToPipe> GetClients()
        {
            return NamedPipeExplorer.getClients(root);
        }
        public bool IsServerOnline()
        {
            return NamedPipeExplorer.isServerOnline(root);
        }
        /// <summary>
        /// The calling assembly's certificate check runs before any argument checks. A repeated
        /// Connect updates source and root and reopens pipeClient, but it keeps the first listener.
        /// </summary>
        public string Connect(object source, string rootname)
        {
            if (!Security.CertificateVerification.Verificator.IsValid(Assembly.GetCallingAssembly()))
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
            setserver();

            // For example, root "app" gives "app\<user>\client\<assembly>\<pid>".
            // GetExecutingAssembly names the assembly that contains Client, not the caller's.
            string generatedname = rootname +
                                     "\\" + System.Environment.UserName +
                                     "\\client\\" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name +
                                     "\\" + System.Diagnostics.Process.GetCurrentProcess().Id.ToString();

            if (pipeServer == null)
            {
                pipeServer = new NamedPipeStreamServer(generatedname);
                pipeServer.MessageReceived += MessageReceived;
            }

            this.pipename = generatedname;
            return generatedname;
        }

        /// <summary>
        /// Sends an asyncronous message, the result of delegates will not be collected, if you need the result use 
        /// SendMessageSync method
        /// </summary>
        /// <param name="args">
        /// Please provided serializable arguments, as needed by the destination
        /// </param>
        /// <param name="delegatename">
        /// This argument is only needed if you define custom receivers, in that case set how you whish to point to the delegate on the receiver
        /// </param>
        /// <param name="clientpipe">
        /// A specific client to which you whish to send the message, if left null it will send the message to the server (avoid boadcasting or multicasting please)
        /// </param>
        public bool SendMessageAsync(List<object> args, 
                                     string delegatename = null,
                                     string clientpipe = null)
        {
            // An empty args list throws. An endpoint that cannot be found returns false without
            // sending anything. A given clientpipe must match exactly one registered client.
            if (args.Count == 0)
            {
                throw new Exception("Cannot pass a message with no content, please fill in the arguments");
            }
            bool exist = false;
            if (clientpipe == null)
            {
                exist = NamedPipeExplorer.getServer(root).pipeName != null;
            }
            else
            {
                //test if client exists
                exist = NamedPipeExplorer.getClients(root).Where(x=>x.pipeName == clientpipe).Count() == 1;
            }

            if (!exist)
            {
                return false;
            }

            byte[] message = messageBuilder(args, clientpipe, delegatename);
            pipeClient.SendMessage(message);
            return true;
        }
        /// <summary>
        /// Unlike the async send, a missing endpoint throws here. Server presence is checked with
        /// isServerOnline instead of getServer.
        /// </summary>
        public object SendMessageSync(List<object> args, string delegatename, int timeout = 3000, string clientpipe = null)
        {
            if (args.Count == 0)
            {
                throw new Exception("Cannot pass a message with no content, please fill in the arguments");
            }
            bool exist = false;
            if (clientpipe == null)
            {
                exist = NamedPipeExplorer.isServerOnline(root);
            }
            else
            {
                //test if client exists
                exist = NamedPipeExplorer.getClients(root).Where(x => x.pipeName == clientpipe).Count() == 1;
              
            }
            if (!exist)
            {
                throw new Exception("The endpoint defined does not exist");
            }
            string mID;
            byte[] message = messageBuilder(out mID, args, clientpipe, delegatename, true);
            
            // The lock keeps sync calls one at a time, because MessageReceived can match only the
            // single answ field.
            lock (this)
            {
                answ = new NamedPipes.Message_objects.Answer(timeout, mID);
                AutoResetEvent waitHandle = new AutoResetEvent(false);
                // The handler is attached before sending, so a reply that arrives quickly still
                // sets the wait handle.
                answ.TaskCompleted += new EventHandler( (object sender, EventArgs e) =>
                {
                    waitHandle.Set();
                });
                pipeClient.SendMessage(message);
                // WaitOne has no limit of its own. It returns only after answ raises
                // TaskCompleted.
                waitHandle.WaitOne();
               
                return answ.retval;
            }
        }
        public void Dispose()
        {
           
            disconnect();
        }
    }
}
