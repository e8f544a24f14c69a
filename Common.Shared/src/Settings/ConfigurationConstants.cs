/*
 * Holds the string keys used to look up application settings. Each constant's value, not its name,
 * is the exact key searched in the configuration. The keys cover logging, networking and
 * discovery, upload paths, slicer debugging, model and offset tuning, worker threads, database
 * paths and graphics driver checks. Changing a value makes existing configuration entries under
 * the old key stop being found.
 */
using System;

namespace Common.Shared.Settings
{
    public static class ConfigurationConstants
    {
        /// <summary>
        /// The value must match the key in the configuration exactly, so spellings such as
        /// Miliseconds stay as written.
        /// </summary>
        public const String ReaderWriterTimeOutInMiliseconds = "ReaderWriterTimeOutInMiliseconds";
        public const String LoggerFileName = "LoggerFileName";
        public const String ParametersEditorLoggerFileName = "ParametersEditorLoggerFileName";
        public const String NumberOfPrinterLogFilesToCollect = "NumberOfPrinterLogFilesToCollect";
        public const String PolyJetIntelligencePort = "PolyJetIntelligencePort";
        public const String RefreshPendingJobsIntervalInMiliseconds = "RefreshPendingJobsIntervalInMiliseconds";
        public const String PrinterServiceVersion = "PrinterServiceVersion";
        public const String DisplayedJobManagerVersionForTesting = "DisplayedJobManagerVersionForTesting";
        /// <summary>
        /// The value starts with a lowercase letter, as do the values for
        /// RefreshCacheDataIntervalInSeconds and SimulatedSliceTime, while most others do not.
        /// </summary>
        public const String EnableBeaconDiscovery = "enableBeaconDiscovery";
        public const String DiscoveryPort = "DiscoveryPort";
        public const String LoggerFolder = "LoggerFolder";
        public const String StudioDataFolder = "StudioDataFolder";
        public const String LoggerLogSizeInBytes = "LoggerLogSizeInBytes";
        public const String LoggerNumberOfLogFiles = "LoggerNumberOfLogFiles";
        public const String LoggerMaxNumOfRaygunErrors = "LoggerMaxNumOfRaygunErrors";
        public const String JmUploadFilePath = "JmUploadFilePath";
        public const String RefreshCacheDataIntervalInSeconds = "refreshCacheDataIntervalInSeconds";
        /// <summary>
        /// The name and value differ: the name ends in VersionPath, but the setting is stored under
        /// a key ending in FilePath.
        /// </summary>
        public const String CycloneUploadVersionPath = "CycloneUploadFilePath";
        public const String CalibrationFileUploadPath = "CalibrationFileUploadPath";
        public const String MACUploadFilesPath = "MACUploadFilesPath";
        public const String IsEmbeddedSimulated = "IsEmbeddedSimulated";
        public const String SlicerDebugFolder = "SlicerDebugFolder";
        /// <summary>
        /// This key and the other Slicer keys through SlicerSaveSlicesAsKtn share the
        /// SlicerDebugFolder setting's prefix, so they group together in the configuration.
        /// </summary>
        public const String SlicerSaveOnlyFinalSliceImages = "SlicerSaveOnlyFinalSliceImages";
        public const String SlicerSaveImages = "SlicerSaveImages";
        public const String SlicerSaveImagesHistorySize = "SlicerSaveImagesHistorySize";
        public const String SlicerSaveSlicesAsKtn = "SlicerSaveSlicesAsKtn";
        public const String DisableAirGapInVoxelModels = "DisableAirGapInVoxelModels";
        public const String CommunicationDebugFilename = "CommunicationDebugFilename";
        public const String EmbeddedComDebugFilename = "EmbeddedComDebugFilename";
        public const String VrmlSecondaryCoreThickness = "VrmlSecondaryCoreThickness";
        public const String VrmlInnerCoreMaterial = "VrmlInnerCoreMaterial";
        public const String VrmlClearBackgroundThickness = "VrmlClearBackgroundThickness";
        public const String EnableOffsetComponent = "EnableOffsetComponent";
        public const String OffsetOverrideTablesPath = "OffsetOverrideTablesPath";
        public const String OffsetMaterial = "OffsetMaterial";
        public const String OffsetPixelRoundingQuantizationX = "OffsetPixelRoundingQuantizationX";
        public const String OffsetPixelRoundingQuantizationY = "OffsetPixelRoundingQuantizationY";
        public const String SimulatedSliceTime = "simulatedSliceTime";
        public const String EnableThinWallSupport = "EnableThinWallSupport";
        public const String NumberOfWorkerThreads = "NumberOfWorkerThreads";
        public const String DefaultConnectedClientUid = "DefaultConnectedClientUid";
        public const String DefaultPortForService = "DefaultPortForService";
        /// <summary>
        /// The database file path and its backup path are separate keys and are configured
        /// independently.
        /// </summary>
        public const String DBFilePath = "DBFilePath";
        public const String DBBackupFilePath = "DBBackupFilePath";
        /// <summary>
        /// The name and value differ here too: code uses OpenGlMinimumDriverVersion, but the
        /// configuration key is OpenGLMinimumVersion.
        /// </summary>
        public const String OpenGlMinimumDriverVersion = "OpenGLMinimumVersion";
        public const String SkipSpecificGpuValidation = "SkipSpecificGpuValidation";
        /// <summary>
        /// This is the only constant with a Key suffix in its name; the stored value omits that
        /// suffix.
        /// </summary>
        public const String MaxGatheringSupportFileSizeInBytesKey = "MaxGatheringSupportFileSizeInBytes";
    }
}
