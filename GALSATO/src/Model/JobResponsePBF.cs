using System.Runtime.Serialization;

namespace GALSATO.Model
{
    /// <summary>
    /// The answer to a job sent to the printer.
    /// </summary>
    [DataContract]
    public partial class JobResponsePBF
    {
        [DataMember(Name = "generatedUniqueId", EmitDefaultValue = false)]
        public string GeneratedUniqueId { get; set; }
    }
}
