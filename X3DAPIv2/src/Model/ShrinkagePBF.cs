using System.Runtime.Serialization;

namespace X3DAPIv2.Model
{
    /// <summary>
    /// Shrinkage compensation factors of the printer, per axis.
    /// </summary>
    [DataContract]
    public partial class ShrinkagePBF
    {
        [DataMember(Name = "x", EmitDefaultValue = false)]
        public double? X { get; set; }

        [DataMember(Name = "y", EmitDefaultValue = false)]
        public double? Y { get; set; }

        [DataMember(Name = "z", EmitDefaultValue = false)]
        public double? Z { get; set; }
    }
}
