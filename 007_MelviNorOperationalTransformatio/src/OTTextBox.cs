/*
 * Turns a WPF TextBox into a shared editor: local edits are sent as operational-transformation
 * operations, and remote operations are written back into it. SetNetwork creates the OTManager and
 * subscribes to its operations and to the service's Connected event. That event enables the box
 * until the connection reports Disconnected. Remote operations flow through OnOperation into the
 * Apply overloads, which edit Text while keeping the user's selection in place; the applying flag
 * is set so that OnTextChanged ignores these edits. OnTextChanged sends nothing until SetNetwork
 * has run and IsConnectedToMC is true; it strips carriage returns and sends one composite
 * operation per change event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using MelviNor.OperationalTransformation.Operations;
using log4net;
using MelviNor.Utilities;

namespace MelviNor.OperationalTransformation.UI
{
    public class OTTextBox<T> : TextBox, IDisposable
    {
        private OTManager<T> otManager;
        private bool isConnectedToMC;
        private INetworkConnection<T> connection;

        public OTTextBox()
        {
            // Stays disabled until the network reports a connection in OnConnected, so no edits
            // are made before there is a peer.
            IsEnabled = false;
        }
    
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
        }

        public void Dispose()
        {
            if (connection != null)
            {
                connection.Dispose();
            }

            if (otManager != null)
            {
                otManager.Dispose();
            }
        }

        public bool IsConnectedToMC
        {
            get
            {
                return isConnectedToMC;
            }
            set
            {
                if (isConnectedToMC == value)
                {
                    return;
                }

                isConnectedToMC = value;
                OnConnectedToMC.Raise(this);
            }
        }

        public event EventHandler OnConnectedToMC;

        public void SetNetwork(INetworkService<T> otNetworkService)
        {
            // The delegate handed to OTManager passes each action to this control's
            // Dispatcher.BeginInvoke, which queues it on the control's UI thread rather than
            // running it at once.
            otManager = new OTManager<T>(otNetworkService, true, true,
                a1 => this.Dispatcher.BeginInvoke(a1));
            
            otNetworkService.Connected += OnConnected;
            otManager.OnOperation += new EventHandler<OperationArgs>(OnOperation);
        }

        private void OnConnected(object sender, OTConnectedArgs<T> e)
        {
            connection = e.Connection;
            e.Connection.Disconnected += connection_Disconnected;

            IsEnabled = true;
        }

        private void connection_Disconnected(object sender, EventArgs e)
        {
            IsEnabled = false;
        }

        /// <summary>
        /// True while remote or clean-up changes are written into Text, so that OnTextChanged does
        /// not send them back as new local operations.
        /// </summary>
        private bool applying;

        private void OnOperation(object sender, OperationArgs e)
        {
            OTOperation o = e.Operation;            
            logger.DebugFormat("OnOperation {0}", o);
            applying = true;
            Apply(o);
            applying = false;
        }

        private void Apply(OTOperation o)
        {
            if (o is OTCompositeOperation)
            {
                Apply((OTCompositeOperation)o);
            }
            else if (o is OTTextInsertOperation)
            {
                Apply((OTTextInsertOperation)o);
            }
            else if (o is OTTextDeleteOperation)
            {
                Apply((OTTextDeleteOperation)o);
            }
        }

        private void Apply(OTTextDeleteOperation deleted)
        {
            DeleteText(deleted.Position, deleted.Length);
        }

        private void Apply(OTTextInsertOperation inserted)
        {
            InsertText(inserted.Position, inserted.Text);
        }

        private void Apply(OTCompositeOperation comp)
        {
            foreach (var o in comp.Operations)
            {
                Apply(o);
            }
        }

        private void DeleteText(int pos, int length)
        {
            try
            {
                int selectionStart = this.SelectionStart;
                int selectionLen = this.SelectionLength;

                // Assigning Text clears the selection, so the selection is saved above and rebuilt
                // here; Remove throws for a range outside the text, and the catch below logs that.
                this.Text = this.Text.Remove(pos, length);
                if (pos < selectionStart)
                {
                    // Example: with selection (10,5), a delete of (8,4) gives a new start of
                    // max(6,8)=8; the overlap is 12-10=2, which leaves a length of 3, giving
                    // (8,3).
                    int ss = Math.Max(selectionStart - length, pos);
                    int sl = selectionLen - Math.Min(Math.Max(pos + length - selectionStart, 0), selectionLen);
                    this.Select(ss, sl);
                }
                else if (pos >= selectionStart && pos < (selectionStart + selectionLen))
                {
                    int sl = selectionLen - Math.Min(length, (selectionStart + selectionLen - pos));
                    this.Select(selectionStart, sl);
                }
                else
                {
                    this.Select(selectionStart, selectionLen);
                }
            }
            catch (Exception ex)
            {
                logger.WarnFormat("Textbox Selection Error. Please do not use Google IME in Windows 8. {0}", ex);
            }
        }

        private void InsertText(int pos, string text)
        {
            try
            {
                int selectionStart = this.SelectionStart;
                int selectionLen = this.SelectionLength;

                this.Select(pos, 0);
                this.SelectedText = text;

                // Text inserted at or before the selection start pushes the whole selection right,
                // so remote text arriving at the caret lands before it.
                if (pos <= selectionStart)
                {
                    this.Select(selectionStart + text.Length, selectionLen);
                }
                else if (pos > selectionStart && pos < (selectionStart + selectionLen))
                {
                    this.Select(selectionStart, selectionLen + text.Length);
                }
                else
                {
                    this.Select(selectionStart, selectionLen);
                }
            }
            catch (Exception ex)
            {
                logger.WarnFormat("Textbox Selection Error. Please do not use Google IME in Windows 8. {0}", ex);
            }
        }

        private int removeCarriageReturn(int offset, int length) {
            int count = 0;
            applying = true;

            // Walks backwards so that removing a character does not shift the indices still to be
            // checked; applying keeps these Text assignments from becoming operations.
            for (var i = offset + length - 1; offset <= i; i--)
            {
                if (Text[i] == '\r')
                {
                    Text = Text.Remove(i, 1);
                    count++;
                }
            }

            applying = false;
            return count;
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            try
            {
                base.OnTextChanged(e);
                if (otManager == null)
                {
                    return;
                }

                if (applying)
                {
                    return;
                }

                if (!IsConnectedToMC)
                {
                    return;
                }

                List<OTOperation> ls = new List<OTOperation>();
                foreach (var c in e.Changes)
                {
                    // A replacement yields a delete followed by an insert at the same offset,
                    // matching the order in which the old text leaves and the new text arrives.
                    if (c.RemovedLength > 0)
                    {
                        ls.Add(new OTTextDeleteOperation(c.Offset, c.RemovedLength));
                    }

                    if (c.AddedLength > 0)
                    {
                        int pos = this.CaretIndex;
                        // The sent text drops carriage returns, matching the box after
                        // removeCarriageReturn strips them, so peers receive bare line feeds.
                        string str = Text.Substring(c.Offset, c.AddedLength).Replace("\r", "");
                        int count = removeCarriageReturn(c.Offset, c.AddedLength);

                        // The caret moves back by the number of characters removed; e.g. pasting
                        // "a\r\nb" with the caret at 4 leaves it at 3, and a negative result puts
                        // it at the end of the text.
                        pos -= count;
                        if (pos >= 0)
                        {
                            this.CaretIndex = pos;
                        }
                        else
                        {
                            this.CaretIndex = this.Text.Length;
                        }
                        ls.Add(new OTTextInsertOperation(c.Offset, str));
                    }
                }

                OTCompositeOperation com = new OTCompositeOperation(ls);
                logger.DebugFormat("created {0}", com);
                
                // Only the first connection receives the composite; if there is none, connection
                // is null and the resulting exception is caught and logged below.
                var connection = otManager.GetConnections().FirstOrDefault();
                otManager.Send(connection.ID, com);
            }
            catch (Exception ex)
            {
                logger.WarnFormat("Textbox Selection Error. {0}", ex);
            }
        }

        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    }
}
