/*
 * Resin with a set color and an actual color, both starting as new RGBAColor instances.
 */
using Common.Data.Enums;
using System.Runtime.Serialization;

namespace Common.Data.Helpers.Resins
{
    [DataContract]
    public class RGBAResin : BaseResin
    {
        /// <summary>
        /// The counter is shared by every instance in the process and pre-incremented from 1, so
        /// the first parameterless instance gets id 2.
        /// </summary>
        static int idCounter = 1;
        public RGBAResin()
            : this(++idCounter, eResinType.RGBA)
        {
        }

        protected RGBAResin(int id, eResinType resinType) : base(id, resinType)
        {
            ResinColor = new RGBAColor();
            ActualResinColor = new RGBAColor();
        }

        [DataMember]
        public RGBAColor ResinColor { get; set; }
        [DataMember]
        public virtual RGBAColor ActualResinColor { get; private set; }                   
    }
}
