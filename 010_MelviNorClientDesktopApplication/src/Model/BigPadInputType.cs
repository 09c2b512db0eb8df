namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// What the large touch panel reports: the eraser taken up or put down, or whether a finger
    /// or the pen is writing.
    /// </summary>
    public enum BigPadInputType
    {
        EraserON,
        EraserOFF,
        TouchOn,
        PenOn
    }
}
