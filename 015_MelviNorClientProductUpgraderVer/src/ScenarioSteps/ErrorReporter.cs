using System;

namespace MelviNor.Client.ProductUpgrader.VersionUpgrader.ScenarioSteps
{
    internal static class ErrorReporter
    {
        /// <summary>
        /// This method handles a situation where an error occurs at someone's calling
        /// </summary>
        /// <param name="error">
        /// Assigned exception of error that is thrown out
        /// </param>
        /// <param name="upgradefailure">
        /// Predicate to determine upgrade failured flag invoked by any invoker
        /// </param>
        internal static void ReturnError(Upgrader facade, Exception error, bool upgradefailure = false)
        {
            // With no error reporter attached, the exception is thrown on the calling thread, so
            // callers must expect ReturnError to throw.
            if (facade.IsErrorReporterAttached)
                facade.TriggerErrorReporterFromWorker(error, upgradefailure);
            else
                throw error;
        }
    }
}
