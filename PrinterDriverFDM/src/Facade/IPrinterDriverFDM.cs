/*
 * Driver-level contract that mirrors the comm-server calls but identifies printers by an
 * IPrinterRemote instead of a raw IP address. It also adds status checking, batch camera images, a
 * status update delay and access to the firmware update manager.
 */
using System;
using PrinterService;
using PrinterService.Protobuf;
namespace PrinterDriverFDM.Facade
{
    public interface IPrinterDriverFDM
    {
        TimeSpan? PrinterStatusUpdateDelay { get; }
        bool CouldBeReached(IPrinterRemote remote);
        bool IsSupportedModel(string model);
        object GetStatus(IPrinterRemote remote, bool now);
        bool CheckStatus(IPrinterRemote remote);
        void GetCameraImage(IPrinterRemote remote, string fileName);
        /// <summary>
        /// Plural counterpart of GetCameraImage, taking one filename per image.
        /// </summary>
        void GetCameraImages(IPrinterRemote remote, string[] fileNames);
        void SendCMB(IPrinterRemote remote, string CMBFilename, string username, string jobname);
        void SendUPG(IPrinterRemote remote, string upgFilename, string username);
        void SendLicenseFile(IPrinterRemote remote, string licFilename, string username);
        void SendSetupCode(IPrinterRemote remote, string setupCode, string username);
        void GetConfig(IPrinterRemote remote, string configFilename);
        void GetStatusFile(IPrinterRemote remote, string configFilename);
        void DeleteFromQueue(IPrinterRemote remote, string jobOwner, string jobID, int modCount);
        void ReorderQueue(IPrinterRemote remote, string jobOwner, string jobID, int newIndex, int modCount);
        void GetJobLog(IPrinterRemote remote, string joblogFilename);
        void DeleteJobHistory(IPrinterRemote remote, string user);
        void Pause(IPrinterRemote remote, string user);
        void SetStandByMode(IPrinterRemote remote, string user, StandByMode mode);
        /// <summary>
        /// Unlike the other printer calls, this one takes a raw IP address, matching
        /// ICommServerClient.GetJobHistoryFile.
        /// </summary>
        string GetJobHistoryFile(string ipAddress, string jobDetailedHistoryId);
        IFirmwareUpdateManager FirmwareUpdateManager { get; }
    }
}
