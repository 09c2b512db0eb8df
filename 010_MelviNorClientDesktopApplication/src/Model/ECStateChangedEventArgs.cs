/*
 * Carries an ECanState value in an EventArgs for state-change notifications.
 */
using System;
using MelviNor.Client.ECManaged;

namespace MelviNor.Client.Desktop.Application.Model
{
    public class ECStateChangedEventArgs : EventArgs 
    {
        public ECanState ECState { get; set; }
    }
}
