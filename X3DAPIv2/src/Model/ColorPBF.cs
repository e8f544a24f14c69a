/*
 * Holds a colour as four optional integer channels read from the JSON fields r, g, b and a; a
 * channel absent from the JSON stays null, and a null channel is left out when written.
 */
using System.Runtime.Serialization;

namespace X3DAPIv2.Model
{
    /// <summary>
    /// The colour of a material, one 0-255 value per channel.
    /// </summary>
    [DataContract]
    public partial class ColorPBF
    {
        [DataMember(Name = "r", EmitDefaultValue = false)]
        public int? R { get; set; }

        [DataMember(Name = "g", EmitDefaultValue = false)]
        public int? G { get; set; }

        [DataMember(Name = "b", EmitDefaultValue = false)]
        public int? B { get; set; }

        [DataMember(Name = "a", EmitDefaultValue = false)]
        public int? A { get; set; }
    }
}
