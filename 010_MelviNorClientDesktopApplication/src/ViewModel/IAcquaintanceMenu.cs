/*
 * Declares a disposable menu contract with a single OnActive hook.
 */
using System;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    internal interface IAcquaintanceMenu : IDisposable
    {
        void OnActive();
    }
}
