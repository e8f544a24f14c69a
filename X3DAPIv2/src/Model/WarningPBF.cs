using System.Runtime.Serialization;

namespace X3DAPIv2.Model
{
    /// <summary>
    /// A warning of the printer.
    /// </summary>
    [DataContract]
    public partial class WarningPBF
    {
        [DataMember(Name = "message", EmitDefaultValue = false)]
        public string Message { get; set; }
    }
}
