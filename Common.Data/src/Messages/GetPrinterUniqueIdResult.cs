using System.ServiceModel;
namespace Common.Data.Messages
{
    /// <summary>
    /// Get printer unique id result
    /// </summary>
    [MessageContract]
    public class GetPrinterUniqueIdResult
    {
        /// <summary>
        ///Unique Id of the printer
        /// </summary>
        [MessageBodyMember(Name = "uniqueId")]
        public string UniqueId { get; set; }
    }
}
