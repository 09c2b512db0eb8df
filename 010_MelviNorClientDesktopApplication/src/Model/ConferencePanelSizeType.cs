namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// How the conference panel is sized, as the local configuration names it.
    /// </summary>
    public enum ConferencePanelSizeType
    {
        AutoHide
    }
}
