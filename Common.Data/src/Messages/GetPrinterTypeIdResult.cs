using System.ServiceModel;
namespace Common.Data.Messages
{
    /// <summary>
    /// Get printer type id result
    /// </summary>
    [MessageContract]
    public class GetPrinterTypeIdResult
    {
        /// <summary>
        /// Printer's type id
        /// </summary>
        [MessageBodyMember(Name = "typeId")]
        public int TypeId { get; set; }
    }
}
