/*
 * Adds the IAcquaintanceMenu and IDisposable contracts to the user list sub-view-model, plus an
 * OnActive hook that is empty here for subclasses to override.
 */
using System;
using MelviNor.Client.Desktop.Application.Helper;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Properties;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.Utilities;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    internal class UserDirectoryListSubViewModel : UserListSubViewModel, IAcquaintanceMenu, IDisposable
    {
        public virtual void OnActive()
        {
        }
    }
}
