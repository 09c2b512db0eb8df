namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// An item of a list that the user can select.
    /// </summary>
    public interface ISelectable
    {
    }
}
