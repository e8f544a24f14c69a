/*
 * Declares the calls made to one printer addressed by its IP address: reachability and model
 * checks, status and camera image reads, sending print, upgrade, license and setup-code payloads,
 * and queue, job-log, pause and standby control. Reads such as config, job log, status file and
 * camera image take a filename parameter instead of returning data.
 */
using PrinterService;
using PrinterService.Protobuf;

namespace PrinterDriverFDM.Facade
{
    public interface ICommServerClient
    {
        bool CouldBeReached(string ipAddress);
        bool IsSupportedModel(string model);
        object GetStatus(string ipAddress, string name);
        void GetCameraImage(string ipAddress, string cameraImageFilename);
        void GetCameraImage(string ipAddress, string cameraImageFilename, int camera);
        void SendCMB(string ipAddress, string CMBFilename, string username, string jobname);
        void SendUPG(string ipAddress, string upgFilename, string username);
        void SendLicenseFile(string ipAddress, string licFilename, string username);
        void SendSetupCode(string ipAddress, string setupCode, string username);
        void GetConfig(string ipAddress, string configFilename);
        void DeleteFromQueue(string ipAddress, string jobOwner, string jobID, int modCount);
        void ReorderQueue(string ipAddress, string jobOwner, string jobID, int newIndex, int modCount);
        void GetJobLog(string ipAddress, string joblogFilename);
        /// <summary>
        /// This is the only member that returns a string, and it takes a history id instead of a
        /// filename.
        /// </summary>
        string GetJobHistoryFile(string ipAddress, string jobDetailedHistoryId);
        void GetStatusFile(string ipAddress, string printerName, string statusFilename);
        void DeleteJobHistory(string ipAddress, string user);
        void Pause(string ipAddress, string user);
        void SetStandByMode(string ipAddress, string user, StandByMode mode);
    }
}
