using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GALSATO.Model
{
    /// <summary>
    /// A warning of the printer, with its arguments.
    /// </summary>
    [DataContract]
    public partial class WarningDetailsPBF
    {
        [DataMember(Name = "message", EmitDefaultValue = false)]
        public string Message { get; set; }

        [DataMember(Name = "arguments", EmitDefaultValue = false)]
        public List<string> Arguments { get; set; }
    }
}
