namespace MelviNor.Client.ProductUpgrader.VersionUpgrader.ScenarioSteps
{
    internal static class StatusReporter
    {
        /// <summary>
        /// This method is called in facade request steps as a final call at both trigger case and otherwise in general
        /// </summary>
        /// <param name="step">
        /// Context step is returned after it is completed handling
        /// </param>
        /// <param name="currentbytes">
        /// Only required for the download step to reflect relative progresss perspective
        /// </param>
        /// <param name="totalbytes">
        /// Only required for the download step to reflect relative progresss perspective
        /// </param>
        internal static void ReturnStatus(Upgrader facade, Step step, long currentbytes, long totalbytes)
        {
            // The step is recorded on every call, even with no progress listener attached. Byte
            // counts reach only an attached listener.
            facade.CurrentStep = step;
            if (facade.IsDownloadProgressAttached)
                facade.TriggerDownloadProgressFromWorker(currentbytes, totalbytes);
        }
    }
}
