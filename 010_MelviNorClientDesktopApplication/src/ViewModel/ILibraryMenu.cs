/*
 * Declares a disposable library menu with a title and activation hook.
 */
using System;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    internal interface ILibraryMenu : IDisposable
    {
        string Title { get; }
        void OnActive();
    }
}
