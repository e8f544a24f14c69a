namespace PrinterService
{
    /// <summary>Job capabilities</summary>
    public enum JobCapability
    {
        /// <summary>
        /// Values are fixed numbers so they keep meaning if stored or sent; add new members with
        /// new numbers rather than renumbering.
        /// </summary>
        CanCancel = 0,
        CanStop = 1,
        CanResume = 2,
        CanReprint = 3,
        CanExportJobHistory = 4,
        MultimaterialPrinting = 5,
        EDIT = 6,
        START = 7,
        JobIsRunning = 8,
        JobIsAForceStopJob = 9,
        JobCanBeStarted = 10,
    }

    /// <summary>Event triggered when a PrinterManager's printers have changed</summary>
    /// <param name="printerData">Up-to-date printer data</param>
    /// <param name="manager">manger that raised event</param>
    public delegate void ManagerDataChangedHandler(PrinterData printerData, IPluginPrinterManager manager);

    /// <summary>MaterialDimension Type of Material consumed.</summary>
    public enum MaterialDimensionType
    {
        /// <summary>
        /// Mirrors Protobuf.MaterialDimension value for value; keep both in step so casts between
        /// them stay correct.
        /// </summary>
        VOLUME = 0,
        WEIGHT = 1,
        VOLUMETRIC = VOLUME,
        Mass = WEIGHT,
        Volume = VOLUME,
        MASS = WEIGHT,
    }

    /// <summary>Job status</summary>
    public enum PrintJobResultStatus
    {
        /// <summary>
        /// Zero is Success, so a default or unset value reads as a successful job.
        /// </summary>
        Success = 0,
        Failed = 1,
        Cancelled = 2,
        Stopped = 3,
        Error = 4,
        Unknown = 5,
    }

    /// <summary>Event triggered when a printer has come back online</summary>
    /// <param name="printer">the printer associated with this event</param>
    public delegate void PrinterBackOnlineHandler(IPrinterRemote printer);

    /// <summary>Printer capabilities</summary>
    public enum PrinterCapability
    {
        /// <summary>
        /// Numbers are explicit and increase without gaps; append new capabilities at the end so
        /// existing values keep their meaning.
        /// </summary>
        CanProvideSupportFiles = 0,

        CanProvideHistory = 1,
        CanProvideQueuedJobs = 2,
        CanReorderQueuedJobs = 3,
        CanDeleteQueuedJobs = 4,
        CanPrint = 5,
        CanCancelBuild = 6,
        CanCancelCurrentJob = 7,
        CanReprint = 8,
        CanStop = 9,
        CanResume = 10,
        CanDisplayCameraImage = 11,
        CanExportJobHistory = 12,
        /// <summary>
        /// Separate from CanExportJobHistory, so a printer may offer one export format without the
        /// other.
        /// </summary>
        CanExportPDFJobHistory = 13,
        CanHaveLockedJobs = 14,
        CanProvideSanitizedLogs = 15,
        CanProvideConfiguration = 16,
        CanHaveVariableWidth = 17,
        CanPause = 18,
        CanClearHistory = 19,
        CanSupportPowerManagement = 20,
        CanAcceptLicenseFiles = 21,
        CanAcceptSetupCodes = 22,
        CanSupportMultipleExtruders = 23,
        CanUseEnhancedDetails = 24,
        /// <summary>
        /// Separate from CanDisplayCameraImage: GetCameraImages is only meaningful when this is
        /// reported.
        /// </summary>
        CanDisplayMultipleCameraImages = 25,
        CanOperateOffline = 26,
        Status = 27,
        LoadModel = 28,
        SupportsFilament = 29,
        SupportsLightControl = 30,
        Ethernet = 31,
        SupportsIdScan = 32,
        SupportsOdometerInfo = 33,
        SupportsToolheadTemperature = 34,
        SupportsStatisticsInfo = 35,
        SupportsLeft = 36,
        SupportsRight = 37,
        SupportsChamberStatus = 38,
        SupportsDualZAxis = 39,
        RGBColor = 40,
        SupportsPositionRefresh = 41,
        FileUploading = 42,
        Ping = 43,
        JobQueue = 44,
        CancelPrint = 45,
        SubmitPrint = 46,
        CreateSupportStructures = 47,
        SupportsGetContainerStatus = 48,
        SupportsGetFile = 49,
        SupportsGetMaterialState = 50,
        SupportsGetPrinterWarnings = 51,
    }

    /// <summary>Event triggered when a new printer is discovered</summary>
    /// <param name="printer">the printer associated with this event</param>
    /// <param name="driver">printer driver reporting discovery</param>
    public delegate void PrinterDiscoveredHandler(IPrinterRemote printer, IPrinterDriver driver);

    /// <summary>Event triggered when a printer has gone offline</summary>
    /// <param name="printer">the printer associated with this event</param>
    public delegate void PrinterOfflineHandler(IPrinterRemote printer);
}
