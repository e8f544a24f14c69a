/*
 * Request for embedded parameters, sending a job type id in the message body.
 */
using System.ServiceModel;

namespace Common.Data.Messages
{
    [MessageContract]
    public class ReadEmbeddedParametersParameters : ClientData
    {
        [MessageBodyMember(Order = 2, Name = "JobTypeId")]
        public int JobTypeId { get; set; }
    }
}
