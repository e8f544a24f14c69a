using System.ServiceModel;

namespace Common.Data.Messages
{
    // Necessary attribute - mark this message class as message contract:
    [MessageContract]
    public class KeepAliveResult
    {

        /// <summary>
        /// The body member name "isAlive" is the wire name and must match on both sides of the
        /// contract.
        /// </summary>
        [MessageBodyMember(Name = "isAlive")]
        public bool IsAlive { get; set; }
    }
}
