using System.ServiceModel;

namespace Common.Data.Messages
{
    /// <summary>
    /// client data  parameters object
    /// </summary>
    [MessageContract]
    public class ClientData
    {
        /// <summary>
        /// client mac address
        /// </summary>
        [MessageBodyMember(Order = 1, Name = "macAddress")]
        public string MacAddress { get; set; }
    }
}
