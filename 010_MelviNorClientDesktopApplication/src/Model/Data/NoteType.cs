namespace MelviNor.Client.Desktop.Application.Model.Data
{
    public enum NoteType //only used by client
    {
        Share,
        Private
    }
}
