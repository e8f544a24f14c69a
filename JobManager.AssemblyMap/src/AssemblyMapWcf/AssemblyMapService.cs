using System.Diagnostics;
using System.ServiceModel;
using AssemblyMapViewer;
using Common.LoggerWrapper;

namespace JobManager.AssemblyMapWcf
{
    /// <summary>
    /// The dummy server's service: one instance, hosted by JobManager.AssemblyMap.AssemblyMapService,
    /// hands the tray files it is asked to preview to the assembly map.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class AssemblyMapService : IAssemblyMapService
    {
        private readonly AssemblyMapView assemblyMapView;

        public AssemblyMapService(string printerConnectionUId, string dataFolder)
        {
            assemblyMapView = new AssemblyMapView(printerConnectionUId, dataFolder);
        }

        public bool IsUp()
        {
            return true;
        }

        public bool PreviewFile(string trayFilePath)
        {
            Logger.Instance.Info("Previewing tray file: " + trayFilePath);
            return assemblyMapView.Show(trayFilePath);
        }

        public int GetProcessId()
        {
            return Process.GetCurrentProcess().Id;
        }
    }
}
