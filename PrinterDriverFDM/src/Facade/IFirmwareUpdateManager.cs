/*
 * Contract for starting firmware lookups, reporting the newest version with its update action, and
 * running a download-and-upload update.
 */
using System;
using System.Threading.Tasks;

namespace PrinterDriverFDM.Facade
{
    public interface IFirmwareUpdateManager
    {
        void Initialize();
        string GetLatestVersionInfo(PrinterFDM printer, out string updateAction);
        Task DownloadAndUpdate(PrinterFDM printer, Action<string> uploadWork);
    }
}
