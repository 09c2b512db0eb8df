/*
 * Bridges the meeting model's text-operation messages to the operational transformation layer for
 * one text, identified by TextID. The constructor subscribes to the meeting model's
 * TextOperationMessageReceived event. Each incoming message for this text is converted to an
 * OTMessage and re-raised as MessageReceived. SendMessage converts outgoing OTMessages back and
 * hands them to the meeting model. Close, also reached through Dispose, detaches the subscription
 * and then raises Disconnected.
 */
using System;
using ProtoBuf.Message;
using MelviNor.Client.Desktop.Application.Helper;
using MelviNor.Client.Desktop.Application.View.Controls.OTTextBox;
using MelviNor.Client.MeetingController.Helper;
using MelviNor.Client.Utilities;
using MelviNor.OperationalTransformation;
using MelviNor.Utilities;
using EventHandlerHelper = MelviNor.Client.Utilities.EventHandlerHelper;

namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// Implements the connection interface for a single text; instances are created by
    /// OTClientNetworkService, which hands them out through its Connected event.
    /// </summary>
    internal class OTClientConnection : INetworkConnection<string>, IDisposable
    {
        #region filed

        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public MeetingModel meetingModel;

        #endregion filed

        #region event

        /// <summary>
        /// Always returns an empty string, so connections are not told apart by this identifier.
        /// </summary>
        public string ID
        {
            get { return string.Empty; }
        }

        public event EventHandler<EventArgs<OTMessage>> MessageReceived;

        public event EventHandler Disconnected;

        #endregion event

        #region property

        /// <summary>
        /// NoteID and PageID are only stored here; TextID is the one used, both to filter incoming
        /// messages and to tag outgoing ones.
        /// </summary>
        public System.Guid NoteID { get; private set; }

        public System.Guid PageID { get; private set; }

        public System.Guid TextID { get; private set; }

        public IOTTextBoxActiveSide OTTextBoxActiveSide { get; private set; }

        #endregion property

        #region method

        public OTClientConnection(
            System.Guid noteID,
            System.Guid pageID,
            System.Guid textID,
            MeetingModel meetingModel,
            IOTTextBoxActiveSide oTTextBoxActiveSide)
        {
            NoteID = noteID;
            PageID = pageID;
            TextID = textID;

            this.meetingModel = meetingModel;

            // Subscribes at once, so messages for this text can arrive as soon as the constructor
            // returns; Close removes this subscription again.
            this.meetingModel.TextOperationMessageReceived +=
                new EventHandler<Client.Utilities.Handlable<ProtoBuf.Message.TextOperationMessage>>(mcClient_TextOperationMessageReceived);

            this.OTTextBoxActiveSide = oTTextBoxActiveSide;
        }

        void mcClient_TextOperationMessageReceived(object sender, Client.Utilities.Handlable<ProtoBuf.Message.TextOperationMessage> e)
        {
            // The meeting model raises this event for every text, so messages for other texts pass
            // through untouched and are not marked handled.
            if (DataConvertHelper.ToGuid(e.Args.TextId) == this.TextID)
            {
                foreach (var op in e.Args.Operations)
                {
                    // Logs only the initial full-text insert, recognised as an insert at position
                    // 0 while both the local and the remote version are 0; an insert at position
                    // 5, or any message with a version of 3, is not logged.
                    if (op.InsertOperation != null && op.Type == TextOperation.OperationType.TextInsert && op.InsertOperation.Position == 0 && e.Args.LocalVersion == 0 && e.Args.RemoveVersion == 0)
                    {
                        // 初回のテキスト発言コマンド以外はログが膨大に出るので、初回コマンドのみを出力する。
                        if (op.InsertOperation.Text != null)
                        {
                            logger.Debug($"mcClient_TextOperationMessageReceived InsertText TextId={DataConvertHelper.ToGuid(e.Args.TextId)} Text.Length={op.InsertOperation.Text.Length}");
                        }
                        else
                        {
                            logger.Debug($"mcClient_TextOperationMessageReceived InsertText TextId={DataConvertHelper.ToGuid(e.Args.TextId)}");
                        }
                    }
                }
                // Converts the protobuf message into an OTMessage for MessageReceived subscribers,
                // then marks the meeting model's event argument as handled.
                EventHandlerHelper.RaiseEvent(this.MessageReceived, this, () => new EventArgs<OTMessage>(ProtoBufHelper.ToOTMessage(e.Args)));
                e.Handled = true;
            }
        }

        public void SendMessage(OTMessage message)
        {
            // A missing active side counts as not being a sub view, so the flag sent with the
            // message is then false.
            var subview = this.OTTextBoxActiveSide == null ? false : this.OTTextBoxActiveSide.IsSubView;
            meetingModel.SendTextOperationMessage(ProtoBufHelper.ToTextOperationMessage(message, TextID, subview));
        }

        /// <summary>
        /// Dispose is the same as Close, so each call detaches again and raises Disconnected again.
        /// </summary>
        public void Dispose()
        {
            Close();
        }

        public void Close()
        {
            // Removal works with a new delegate instance because delegates for the same method and
            // target compare equal; unsubscribing before raising Disconnected stops forwarding
            // before subscribers learn of the disconnect.
            this.meetingModel.TextOperationMessageReceived -= new EventHandler<Client.Utilities.Handlable<ProtoBuf.Message.TextOperationMessage>>(mcClient_TextOperationMessageReceived);
            EventHandlerHelper.RaiseEvent(this.Disconnected, this);
        }

        #endregion method
    }
}
