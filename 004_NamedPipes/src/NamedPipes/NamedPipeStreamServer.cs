/*
 * Listens on one pipe name in message mode and accepts any number of clients. Each accepted pipe
 * is wrapped in a NamedPipeStreamConnection whose messages are forwarded through
 * OnMessageReceived, and a fresh listening instance is then created for the next client.
 * _Connections is shared by the accept callback, SendMessage and Disconnect, so each of them locks
 * it. SendMessage broadcasts to every live connection and drops those that are closed or fail.
 */
using System;
using System.Collections.Generic;
using System.IO.Pipes;
using System.Security.AccessControl;
using System.Security.Principal;

namespace NamedPipes
{
    internal class NamedPipeStreamServer : NamedPipeStreamBase
    {
        private List<NamedPipeStreamConnection> _Connections;
        private NamedPipeServerStream _ListeningPipe;
        private static log4net.ILog logger = log4net.LogManager.GetLogger(
                      System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        internal NamedPipeStreamServer(string pipeName) : base(pipeName)
        {
            _Connections = new List<NamedPipeStreamConnection>();
            NamedPipeServerStream pipe = _ListeningPipe = CreatePipe();

            pipe.BeginWaitForConnection(ClientConnected, pipe);
        }

        private NamedPipeServerStream CreatePipe()
        {
            PipeSecurity security = new PipeSecurity();
            using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
            {
                // The only access rule added grants full control to the current Windows user.
                security.AddAccessRule(new PipeAccessRule(identity.User, PipeAccessRights.FullControl, AccessControlType.Allow));
            }
            // MaxAllowedServerInstances lets a new instance with the same name be created for
            // every waiting client. Buffer sizes of 0 leave the sizing to the system.
            return new NamedPipeServerStream(PipeName, PipeDirection.InOut,
                NamedPipeServerStream.MaxAllowedServerInstances, PipeTransmissionMode.Message, PipeOptions.Asynchronous,
                0, 0, security);
        }

        /// <summary>
        /// If EndWaitForConnection throws, for example after Disconnect has disposed the listening
        /// pipe, the error is only logged and no new wait is started.
        /// </summary>
        private void ClientConnected(IAsyncResult result)
        {
            try
            {
                NamedPipeServerStream server = (result.AsyncState as NamedPipeServerStream);
                server.EndWaitForConnection(result);
                if (server.IsConnected)
                {
                    NamedPipeStreamConnection clientConnection = new NamedPipeStreamConnection(server, PipeName);
                    clientConnection.MessageReceived += new MessageEventHandler(Connection_MessageReceived);

                    lock (_Connections)
                    {
                        _Connections.Add(clientConnection);
                    }
                }

                // A new listener is created whether or not the finished wait produced a connected
                // client.
                NamedPipeServerStream newServer = _ListeningPipe = CreatePipe();

                newServer.BeginWaitForConnection(ClientConnected, newServer);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }
        private void Connection_MessageReceived(object sender, MessageEventArgs args)
        {
            OnMessageReceived(args);
        }

        /// <summary>
        /// Failures on single connections are ignored so the remaining ones still get disconnected.
        /// Disposing the listening pipe then ends the accept cycle.
        /// </summary>
        internal override void Disconnect()
        {
            lock (_Connections)
            {
                foreach (NamedPipeStreamConnection connection in _Connections)
                {
                    try
                    {
                        connection.Disconnect();
                    }
                    catch { }
                }
                _Connections.Clear();
                if (_ListeningPipe != null)
                {
                    _ListeningPipe.Dispose();
                    _ListeningPipe = null;
                }
            }
        }

        /// <summary>
        /// Finalizer that calls the base Dispose with false.
        /// </summary>
        ~NamedPipeStreamServer()
        {
            Dispose(false);
        }

        /// <summary>
        /// Connections found closed, or whose send throws, are collected during the loop. They are
        /// removed afterwards, because removing items inside the foreach would throw
        /// InvalidOperationException.
        /// </summary>
        internal override void SendMessage(byte[] message)
        {
            List<NamedPipeStreamConnection> closedConnections = null;
            bool connClosed = false;

            lock (_Connections)
            {
                foreach (NamedPipeStreamConnection connection in _Connections)
                {
                    try
                    {
                        connClosed = !connection.IsConnected;
                        if (!connClosed)
                        {
                            connection.SendMessage(message);
                        }
                    }
                    catch
                    {
                        connClosed = true;
                    }

                    if (connClosed)
                    {
                        connection.Disconnect();
                        if (closedConnections == null)
                            closedConnections = new List<NamedPipeStreamConnection>();

                        closedConnections.Add(connection);
                    }
                }

                if (closedConnections != null)
                {
                    foreach (NamedPipeStreamConnection connection in closedConnections)
                    {
                        _Connections.Remove(connection);
                    }
                }
            }
        }
    }
}
