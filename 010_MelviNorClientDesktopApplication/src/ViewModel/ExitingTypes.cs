namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// The values of Settings.TODNormalExit: how the last run of the application ended, read at
    /// the next start to decide whether crash logs are sent.
    /// </summary>
    public enum ExitingTypes
    {
        /// <summary>
        /// No run has ended yet (the setting's initial value).
        /// </summary>
        NotYetRun = -1,

        /// <summary>
        /// Written at start: still so at the next start means the run crashed.
        /// </summary>
        Running = 0,

        /// <summary>
        /// The run ended normally.
        /// </summary>
        Normal = 1,
    }
}
