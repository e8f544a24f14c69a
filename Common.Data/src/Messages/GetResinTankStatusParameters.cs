/*
 * Request for resin tank status, adding no fields to the client data.
 */
using System.ServiceModel;

namespace Common.Data.Messages
{
    [MessageContract]
    public class GetResinTankStatusParameters : ClientData
    {
        //No parameters
    }
}
