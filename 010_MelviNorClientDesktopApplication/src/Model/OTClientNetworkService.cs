/*
 * Wraps a single OTClientConnection behind the network-service interface used by the operational
 * transformation layer. The full constructor creates the connection, which subscribes to the
 * meeting model immediately. Connect opens nothing; it only passes that existing connection to
 * Connected subscribers. Close forwards to the connection's Close, which detaches it and raises
 * its Disconnected event.
 */
using System;
using MelviNor.Client.Desktop.Application.View.Controls.OTTextBox;
using MelviNor.Client.Utilities;
using MelviNor.OperationalTransformation;
using MelviNor.Utilities;
using EventHandlerHelper = MelviNor.Client.Utilities.EventHandlerHelper;

namespace MelviNor.Client.Desktop.Application.Model
{
    internal class OTClientNetworkService : INetworkService<string>
    {
        private readonly OTClientConnection connection;

        private readonly log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public OTClientNetworkService()
        {
        }

        public OTClientNetworkService(
            System.Guid noteID,
            System.Guid pageID,
            System.Guid textID,
            MeetingModel meetingModel,
            IOTTextBoxActiveSide oTTextBoxActiveSide)
        {
            this.connection = new OTClientConnection(noteID, pageID, textID, meetingModel, oTTextBoxActiveSide);
        }

        #region event

        public event EventHandler<OTConnectedArgs<string>> Connected;

        #endregion event

        #region method

        public void Connect()
        {
            // Each call raises Connected again with the same connection instance rather than
            // creating a new one.
            EventHandlerHelper.RaiseEvent(this.Connected, this, () => new OTConnectedArgs<string>(this.connection));
        }

        public void Close()
        {
            this.connection.Close();
        }

        #endregion method
    }
}
