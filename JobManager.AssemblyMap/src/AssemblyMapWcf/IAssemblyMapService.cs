using System.ServiceModel;

namespace JobManager.AssemblyMapWcf
{
    /// <summary>
    /// The dummy server's WCF contract, as the client proxy (SvcAssemblyMap) calls it.
    /// </summary>
    [ServiceContract]
    public interface IAssemblyMapService
    {
        [OperationContract]
        bool IsUp();

        [OperationContract]
        bool PreviewFile(string trayFilePath);

        [OperationContract]
        int GetProcessId();
    }
}
