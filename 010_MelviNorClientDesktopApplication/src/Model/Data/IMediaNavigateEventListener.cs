/*
 * Media navigation contract: report a user's media navigation, set a play state and position for a
 * file, and raise MediaNavigateChanged.
 */
using System;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    internal interface IMediaNavigateEventListener : IUserOperateEventListener
    {
        void UserMediaNavigated(Guid fileId, Guid pageId, Guid noteGuid);
        void NavigateMedia(MediaPlayState playState, Guid fileId, TimeSpan position);
        event EventHandler<MediaNavigateData> MediaNavigateChanged;
    }
}
