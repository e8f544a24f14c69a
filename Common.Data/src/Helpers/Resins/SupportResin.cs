/*
 * Resin of type Support built on ActualRGBAResin, adding a grid-modifiable flag and a carpet
 * dilation in millimetres, both settable only inside the assembly.
 */
using Common.Data.Enums;
using System.Runtime.Serialization;

namespace Common.Data.Helpers.Resins
{
    [DataContract]
    public class SupportResin : ActualRGBAResin
    {
        /// <summary>
        /// Uses id 0; this and the one-argument constructor leave IsGridModifiable false and
        /// carpetDilationMM at 0.
        /// </summary>
        public SupportResin() : this(0)
        {
        }

        public SupportResin(int supportId) : base(supportId, eResinType.Support)
        {
        }

        public SupportResin(int supportId, bool isGridModifiable, float carpetDilationMM) : base(supportId, eResinType.Support)
        {
            IsGridModifiable = isGridModifiable;
            this.carpetDilationMM = carpetDilationMM;
        }

        [DataMember]
        public bool IsGridModifiable { get; internal set; }
        [DataMember]
        public float carpetDilationMM { get; internal set; }
    }
}
