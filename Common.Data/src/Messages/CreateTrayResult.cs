using Common.Data.Nodes;
using System.ServiceModel;

namespace Common.Data.Messages
{
    /// <summary>
    /// Create tray parameteres result object
    /// </summary>
    [MessageContract]
    public class CreateTrayResult
    {
        /// <summary>
        /// Created tray
        /// </summary>
        [MessageBodyMember(Name = "tray")]
        public TrayNode Tray { get; set; }
    }
}
