namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// What the client does with the log of a crash: send it, ask the user first, or keep it.
    /// </summary>
    public enum AutoCrashLogSendType
    {
        AutoSend,
        AskUser,
        Disable
    }
}
