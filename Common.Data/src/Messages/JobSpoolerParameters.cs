using System.ServiceModel;

namespace Common.Data.Messages
{
    /// <summary>
    /// Job spooler parameters
    /// </summary>
    [MessageContract]
    public class JobSpoolerParameters : ClientData { }
}
