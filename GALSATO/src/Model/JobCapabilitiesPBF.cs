/*
 * Holds the flags the printer sends about which actions the current job allows. Each flag is
 * nullable, so a flag the answer leaves out reads as null rather than false and must be checked
 * before use.
 */
using System.Runtime.Serialization;

namespace GALSATO.Model
{
    /// <summary>
    /// What can be done with the current job.
    /// </summary>
    [DataContract]
    public partial class JobCapabilitiesPBF
    {
        [DataMember(Name = "canCancel", EmitDefaultValue = false)]
        public bool? CanCancel { get; set; }

        [DataMember(Name = "canStop", EmitDefaultValue = false)]
        public bool? CanStop { get; set; }

        [DataMember(Name = "canResume", EmitDefaultValue = false)]
        public bool? CanResume { get; set; }

        [DataMember(Name = "canReprint", EmitDefaultValue = false)]
        public bool? CanReprint { get; set; }

        [DataMember(Name = "canExportJobHistory", EmitDefaultValue = false)]
        public bool? CanExportJobHistory { get; set; }
    }
}
