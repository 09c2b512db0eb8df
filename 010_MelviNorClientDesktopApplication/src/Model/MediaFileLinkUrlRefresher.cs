/*
 * Keeps a media file link alive by calling the API's UpdateAccessMediaFileLink for one link ID
 * every three minutes. The DispatcherTimer starts in the constructor, so refreshing begins as soon
 * as the object exists and ticks on the dispatcher thread. Errors in the result are only logged.
 * Disposing stops the timer and detaches the handler.
 */
using System;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.Model
{
    public class MediaFileLinkUrlRefresher : ModelBase
    {
        private static log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private readonly IRepository repo;
        private readonly string linkID;
        private System.Windows.Threading.DispatcherTimer refreshTimer = null;

        public MediaFileLinkUrlRefresher(string linkID, IRepository repo)
        {
            this.repo = repo;
            this.linkID = linkID;
            refreshTimer = new System.Windows.Threading.DispatcherTimer();
            refreshTimer.Interval = System.TimeSpan.FromMinutes(3);
            refreshTimer.Tick += refreshTimer_Tick;
            refreshTimer.Start();
        }

        private void refreshTimer_Tick(object sender, EventArgs e)
        {
            Refresh();
        }

        /// <summary>
        /// The method is async void, so each tick returns without waiting for the call. A result
        /// marked HasError is logged and nothing else is done.
        /// </summary>
        private async void Refresh()
        {
            var result = await repo.ApiService.UpdateAccessMediaFileLink(linkID);
            if (result.HasError)
            {
                logger.Error(result.Exception);
            }
        }

        protected override void OnDispose()
        {
            // A null timer means disposal already ran, so a repeated dispose returns early and
            // base.OnDispose is called only once.
            if (refreshTimer == null)
            {
                return;
            }
            refreshTimer.Stop();
            refreshTimer.Tick -= refreshTimer_Tick;
            refreshTimer = null;
            base.OnDispose();
        }
    }
}
