using System;

namespace MelviNor.Client.Utilities
{
    /// <summary>
    /// A value that changed from OldValue to NewValue, with State telling how the change came
    /// about (for a selection: by the user or by the application).
    /// </summary>
    public class PropertyChangedArgs<TValue, TState> : EventArgs
    {
        public TValue OldValue { get; private set; }
        public TValue NewValue { get; private set; }
        public TState State { get; private set; }

        public PropertyChangedArgs(TValue oldValue, TValue newValue, TState state)
        {
            OldValue = oldValue;
            NewValue = newValue;
            State = state;
        }
    }
}
