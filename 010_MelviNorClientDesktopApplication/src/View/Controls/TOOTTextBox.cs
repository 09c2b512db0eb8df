namespace MelviNor.Client.Desktop.Application.View.Controls
{
    /// <summary>
    /// The text box of a shared note's text item: an OT text box whose connections are keyed by
    /// string ids (OTClientNetworkService).
    /// </summary>
    public class TOOTTextBox : OTTextBox.OTTextBox<string>
    {
    }
}
