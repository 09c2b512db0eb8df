/*
 * Recording target choices: None at zero, Document, Video, and Both at three.
 */
namespace MelviNor.Client.Desktop.Application.Model.Agent
{
    public enum ControlToRecord
    {
        None,
        Document,
        Video,
        Both
    }
}
