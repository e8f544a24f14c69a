using System.ServiceModel;

using Common.Data.Helpers;
using Common.Data.Messages;

namespace JobManager.Logic.Interfaces
{
    /// <summary>
    /// Service contract for printer status, trays, uploads and builds. It adds to the base
    /// operations of IPrinterService.
    /// </summary>
    [ServiceContract]
    [ServiceKnownType(typeof(ServerError))]
    public interface IPrinterConnectivity : IPrinterService
    {
        /// <summary>
        /// Gets the memory usage of the job manager.
        /// </summary>
        [OperationContract]
        GetJobManagerMemoryUsageResult GetJobManagerMemoryUsage(GetJobManagerMemoryUsageParameters parameters);

        /// <summary>
        /// Gets resin tanks status.
        /// </summary>
        [OperationContract]
        GetResinTankStatusResult GetResinTanksStatus(GetResinTankStatusParameters parameters);

        /// <summary>
        /// Used to return list materials enabled for PFF - advance PFF allowed.
        /// </summary>
        [OperationContract]
        GetPffAllowedMaterialsResult GetPffAllowedMaterials();

        /// <summary>
        /// Used for checking PFF eligibility.
        /// </summary>
        [OperationContract]
        CheckPffAllowedResult CheckPffAllowed();

        /// <summary>
        /// Used for checking if existing advance PFF data(master tray) is still eligible for PFF.
        /// </summary>
        [OperationContract]
        CheckAdvancePffResult CheckIsAdvancePff();

        /// <summary>
        /// Used to return list of available slicers and version.
        /// </summary>
        [OperationContract]
        GetAvailableSlicersResult GetAvailableSlicers();
        
        /// <summary>
        /// Creates tray on printer end, so that PFF can be applied.
        /// </summary>
        [OperationContract]
        CreateTrayResult CreateTray(CreateTrayParameters parameters);

        /// <summary>
        /// Builds a tray from a file given in the parameters.
        /// </summary>
        [OperationContract]
        BasicOperationResult BuildTrayFromFile(BuildTrayBasicParameters parameters);

        /// <summary>
        /// Upgrades the job manager. It is a void operation, so the client gets no result value.
        /// </summary>
        [OperationContract]
        void UpgradeJMVersion(UpgradeJMVersionParameters parameters);        

        /// <summary>
        /// Starts a build and returns its result.
        /// </summary>
        [OperationContract]
        BuildResult Build(BuildParameters parameters);

        /// <summary>
        /// Uploads a file to the printer.
        /// </summary>
        [OperationContract]
        UploadFileResult UploadFile(UploadFileParameters parameters);

        /// <summary>
        /// Uploads a file from a USB drive; it returns the same result type as UploadFile.
        /// </summary>
        [OperationContract]
        UploadFileResult UploadFromUSB(UploadFromUSBParameters parameters);

        /// <summary>
        /// Returns the current printer status.
        /// </summary>
        [OperationContract]
        PrinterStatusResult GetPrinterStatus();

        /// <summary>
        /// Returns the status and the job queue in a single call, which saves a second round trip.
        /// </summary>
        [OperationContract]
        PrinterStatusAndQueueResult GetPrinterStatusAndQueue(GetPrinterStatusAndQueueParameters parameters);

        /// <summary>
        /// Returns the current printer errors.
        /// </summary>
        [OperationContract]
        GetPrinterErrorsResult GetPrinterErrors();

        /// <summary>
        /// Switches the timed license on or off and returns whether the change succeeded.
        /// </summary>
        [OperationContract]
        bool SetTimedLicense(bool OnOff);
    }
}
