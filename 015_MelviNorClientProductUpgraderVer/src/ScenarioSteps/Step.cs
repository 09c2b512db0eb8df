namespace MelviNor.Client.ProductUpgrader.VersionUpgrader.ScenarioSteps
{
    /// <summary>
    /// The values are implicit and follow declaration order. Initialization is 0, so a default Step
    /// reads as Initialization. Inserting, removing or reordering a member shifts the number of
    /// every member after it, which breaks any stored or compared integer value of a step. Add new
    /// steps at the end if numbers must stay stable.
    /// </summary>
    public enum Step
    {
        /// <summary>
        /// This setting exists because from the get-go we have
        /// not a stepsetting to initialize from.
        /// </summary>
        Initialization,

        /// <summary>
        /// This step is used as blocking mechanism which prevents
        /// callee from request until callback is registered
        /// </summary>
        IsVersionDownloadAuthorizationCallbackRegistered,
        
        /// <summary>
        /// This step is used as blocking mechanism which prevents
        /// callee from proceeding request status until initial version download request step is completed
        /// </summary>
        InitiateVersionDownloadRequest,
        
        /// <summary>
        /// Configuration step which handles that last XML information is acquired from server.
        /// version file is usually downloaded at cwd as a name of "version.xml".
        /// </summary>
        DownloadConfigVersionFile,
        
        /// <summary>
        /// Checking step which handles that if there is a local configuration in working path.
        /// if not, it goes to download XML file as described in the privious step.
        /// </summary>
        IsVersionFileDownloaded,
        
        /// <summary>
        /// Checking step which handles that local configuration is corrupted by or originated from configuration specs.
        /// Typically, it tries to delete specified file from the specs if it is actually contradicent with filespecs produced by dotnet reflection analysis.
        /// </summary>
        IsVersionFileReadable,
        
        /// <summary>
        /// Checking step which handles that local version file is same as the remote version file
        /// based on comparation heading versions.
        /// </summary>
        AreVersionsDifferent,
        
        /// <summary>
        /// This step is used as blocking mechanism which prevents
        /// callee from proceeding request status until initial download request step is completed
        /// </summary>
        InitiateDownloadRequest,
        
        /// <summary>
        /// This step is used as blocking mechanism which prevents
        /// callee from acquiring progress request from GUI until callback is registered
        /// </summary>
        IsDownloadAuthorizationCallbackRegistered,
        
        /// <summary>
        /// Step where acquired config version file information comes to effect as real files and downloaded from each spec info
        /// </summary>
        DownloadFilesListedInConfigFile,
        
        /// <summary>
        /// Sanitizing step where all files are differenced from and their existence on the desk.
        /// </summary>
        AreAllFilesDownloaded,

        /// <summary>
        /// This member's position fixes the numbers of AskForClosing and every member after it.
        /// </summary>
        CheckDirectory,

        /// <summary>
        /// When invoked, client asks user if he really wants to cancel the process
        /// because we also require cancelling any processing requesting that async process that is going to be terminated momentarily.
        /// </summary>
        AskForClosing,

        /// <summary>
        /// This step indicates a signal that all the steps have been completed
        /// so that the worker stops processing right after the step callbacks.
        /// </summary>
        Finished,

        /// <summary>
        /// This step is a retry signal sent to facade in relative to failure.
        /// </summary>
        Retry,

        /// <summary>
        /// This step is sent when error has beeen occurred while it has process executed.
        /// an error type and status steps change default finish case in the final status callback blocking.
        /// 
        /// Just the same, some method in the worker will not throw a termination message
        /// even if there was an error in the middle of the execution we didn't treat.
        /// </summary>
        Error,

        /// <summary>
        /// This step can be rendered as finish up a process,
        /// but step sanitization is necessary to distinguish here.
        /// 
        /// Preprocessing condition while it has a request in any method execution
        /// because it has been treated later with any step after that request has been approved.
        /// 
        /// However task sanitization is necessary because StatusCallback called at final postprocessing period.
        /// </summary>
        UpToDate
    }
}
