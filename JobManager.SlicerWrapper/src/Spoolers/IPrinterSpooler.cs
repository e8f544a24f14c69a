/*
 * Declares the spooler's full operation set. It covers resin tank status and PFF checks, building,
 * uploading and validating trays, and reading embedded parameters, license and history data. It
 * also covers queue actions on single jobs, which return an eErrorCode, along with printer and
 * tray status queries and tray print, stop, pause and resume. Several query methods come in two
 * forms: one takes a parameters object and returns a result object, and one takes no arguments and
 * returns the value directly.
 */
using System.Collections.Generic;
using Common.Data.Enums;
using Common.Data.Helpers;
using Common.Data.Helpers.Database.JobMgmt;
using Common.Data.Helpers.General;
using Common.Data.Messages;
using Common.Data.Nodes;
using JobManager.SlicerWrapper.Factories;

namespace JobManager.SlicerWrapper.Spoolers {
    public interface IPrinterSpooler {
        GetResinTankStatusResult GetResinTanksStatus(GetResinTankStatusParameters parameters);

        CheckPffAllowedResult CheckPffAllowed();

        CheckAdvancePffResult CheckIsAdvancePff();

        GetAvailableSlicersResult GetAvailableSlicers();

        BasicOperationResult BuildFromFile(BuildTrayBasicParameters parameters);

        /// <summary>
        /// Returns nothing, so the upgrade's outcome can't come back to the caller through this
        /// call.
        /// </summary>
        void UpgradeJMVersion(UpgradeJMVersionParameters parameters, string machineName,
                              string currentInstalledVersion);

        ePrepareTrayForPrint PrepareTrayForPrint(string trayId);

        BuildResult Build(BuildParameters parameters);

        UploadFileResult UploadFile(UploadFileParameters parameters, TrayMetadata currentSetupMetadata);

        /// <summary>
        /// A caller that omits the byte count passes 0.
        /// </summary>
        bool FreeJobQueueSpaceIfNeeded(long requiredFreeSpaceBytes = 0);

        eUploadFileError ValidateObjzf(string objzfPath, TrayMetadata currentSetupMetadata);

        /// <summary>
        /// C# requires both out values to be assigned before return, whatever the bool result is.
        /// </summary>
        bool RefreshEmbeddedLimitedParameters(out int enableModes, out List<ResinTank> resinTanksStatus);

        /// <summary>
        /// Parameters default to null, so implementations must handle a call with no parameters
        /// object.
        /// </summary>
        ReadEmbeddedParametersResult ReadEmbeddedParameters(ReadEmbeddedParametersParameters parameters = null);

        ReadLicenseInfoResult ReadLicenseInfo(ReadLicenseInfoParameters parameters = null);

        ReadPrinterHistoryResult ReadPrinterHistoryData(ReadPrinterHistoryParameters parameters);

        eErrorCode JobStop(JobSpecificBaseParameters parameters);

        eErrorCode JobRestart(JobSpecificRestartParameters parameters);

        eErrorCode JobDelete(JobDeleteParameters parameters);

        eErrorCode JobMoveUp(JobSpecificBaseParameters parameters);

        eErrorCode JobMoveDown(JobSpecificBaseParameters parameters);

        eErrorCode JobMoveTop(JobSpecificBaseParameters parameters);

        eErrorCode JobMoveBottom(JobSpecificBaseParameters parameters);

        eErrorCode JobResume(JobSpecificResumeParameters parameters);

        eErrorCode JobSetNewStartDelay(JobSpecificRescheduleParameters parameters);

        eErrorCode JobDeleteAll(JobsDeleteAllParameters parameters);

        GetJobsListResult GetJobsList(GetJobsListParameters parameters);

        /// <summary>
        /// The parameters default to null here as well.
        /// </summary>
        JobSpoolerStatusResult GetCurrentJob(JobSpecificBaseParameters parameters = null);

        PrinterStatusResult GetPrinterStatus();

        ePrinterEmStatus GetPrinterEmStatus();

        JobSnapshotResult GetJobSnapshot(JobSpecificBaseParameters parameters);

        ClearQueueResult ClearQueue(ClientData parameters);

        bool SetTimedLicense(bool OnOff);

        int GetPrinterTypeId();

        int GetTrayTypeId();

        string GetPrinterIp();

        bool TrayResume(uint sliceNo);

        JobPrepEstimatedData GetPrepEstimationData();

        /// <summary>
        /// The tray state is the return value, and the current slice number comes back through the
        /// out argument.
        /// </summary>
        eTrayState GetCurrentBuildStatus(out int currSlice);

        string GetGeneralErrorCodePath();

        int GetStatus();

        bool DeleteTray();
        List<ServerError> GetServerErrors();

        List<RaygunError> GetErrorsForRaygun();

        bool TrayPrint(int printQuality, string trayName);

        bool UnpackTrayFromFile(string trayFilePath, string dirToUnzip, string trayName, out TrayNode tray);

        /// <summary>
        /// Differs from the overload above only by the extra trayId before trayName, and both
        /// return the unpacked tray through out.
        /// </summary>
        bool UnpackTrayFromFile(string trayFilePath, string dirToUnzip, string trayId, string trayName,
                                out TrayNode tray);

        int GetCurrSlice();

        /// <summary>
        /// Parameterless form of the resin tank query, returning the list directly instead of a
        /// result object.
        /// </summary>
        List<ResinTank> GetResinTanksStatus();

        void CalcMaterialConsumption(JobDescriptor jobDescriptor);

        GetPffAllowedMaterialsResult GetPffAllowedMaterials();

        void SetPreview(bool bPreview);

        string ReadAndSaveEmbeddedHaspSerialCode(string printerComputerName);

        bool RecyclePrinterBridgeIfNeeded();

        bool ShouldRefreshEmbeddedParamsWhenRefreshCache();

        TrayImageResult GetTrayImage();
        
        bool TestStop(string trayId);

        bool TestResume(string trayId,uint iFromeSlice);

        bool TestPause(string trayId);

        UVTypes GetUVType();

        bool HasUVKit();

        /// <summary>
        /// Settable, so its value can change after the spooler is created.
        /// </summary>
        bool IsGPUSupported { get; set; }
    }

    /// <summary>
    /// No values are given, so MERCURY is 0 and LED is 1, and 0 is also the default of a UVTypes
    /// field.
    /// </summary>
    public enum UVTypes {
        MERCURY,
        LED
    }

    /// <summary>
    /// Returned by PrepareTrayForPrint; Success is 0 and is therefore the default value.
    /// </summary>
    public enum ePrepareTrayForPrint {
        Success,
        Skip,
        Error
    }
}
