using System.ServiceModel;

namespace Common.Data.Messages
{
    /// <summary>
    /// Parameters of get job manager memory usage
    /// </summary>
    [MessageContract]
    public class GetJobManagerMemoryUsageParameters
    {
    }
}
