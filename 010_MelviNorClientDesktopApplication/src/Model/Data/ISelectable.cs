using System;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// An item of a list that the user can select; SelectionChanged gives the new state.
    /// </summary>
    public interface ISelectable
    {
        bool IsSelected { get; set; }

        event EventHandler<bool> SelectionChanged;
    }
}
