/*
 * Request for license info, adding no fields to the client data.
 */
using System.ServiceModel;

namespace Common.Data.Messages
{
    [MessageContract]
    public class ReadLicenseInfoParameters : ClientData
    {
        //No parameters
    }
}
