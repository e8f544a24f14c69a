using System.Linq;
using System.ServiceModel;

namespace Common.Data.Messages
{
    // Neccessary attributes (the following message classes should inherit from it as base class):
    [MessageContract]

    // No body members in this class, the parameter will be sent in the message header
    public class KeepAliveParameters : ClientData
    {
    }
}
