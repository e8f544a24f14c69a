using System.Runtime.Serialization;

namespace GALSATO.Model
{
    /// <summary>
    /// A part a finished job printed.
    /// </summary>
    [DataContract]
    public partial class HistoricPrintJobPartPBF
    {
        [DataMember(Name = "name", EmitDefaultValue = false)]
        public string Name { get; set; }

        [DataMember(Name = "quantity", EmitDefaultValue = false)]
        public int? Quantity { get; set; }
    }
}
