using System;

namespace MelviNor.Client.Utilities
{
    /// <summary>
    /// An item that can be replaced by a new instance; an InterObservable holding it swaps it in.
    /// </summary>
    public interface IReplaceable<T>
    {
        event EventHandler<ReplaceEventArgs<T>> Replaced;
    }

    /// <summary>
    /// An item that can be deleted; an InterObservable holding it removes it.
    /// </summary>
    public interface IDeletable
    {
        event EventHandler Deleted;
    }
}
