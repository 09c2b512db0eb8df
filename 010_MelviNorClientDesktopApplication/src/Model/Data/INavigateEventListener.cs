/*
 * Page navigation contract: report user navigation with viewbox and freeze-pane rectangles, and
 * receive ServerNavigated events.
 */
using System;
using System.Windows;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    internal interface INavigateEventListener : IUserOperateEventListener
    {
        void UserNavigated(Guid fileId, Guid pageId, Rect viewbox, Rect freezePane, Guid noteGuid);
        event EventHandler<NavigateData> ServerNavigated;
    }
}
