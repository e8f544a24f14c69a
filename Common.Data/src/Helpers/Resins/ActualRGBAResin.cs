using Common.Data.Enums;
using System.Runtime.Serialization;

namespace Common.Data.Helpers.Resins
{
    /// <summary>
    /// ActualRGBAResin is used for printable resin that has RGBA and may has other more properties
    /// </summary>
    [DataContract]
    public abstract class ActualRGBAResin : RGBAResin
    {
        #region Construction
        /// <summary>
        /// Every actual resin starts as printable; derived constructors can override this
        /// afterwards.
        /// </summary>
        protected ActualRGBAResin(int id, eResinType resinType)
            :base(id, resinType)
        {
            IsPrintable = true;
        }
        #endregion

        /// <summary>
        /// ActualResinColorClass: color class that used for system right now (by overriding ResinColor set the changes in the current resin color)
        /// </summary>
        [DataMember]
        public override RGBAColor ActualResinColor { get { return ResinColor; } }

        /// <summary>
        /// IsPrintable: is the resin printable (model) or not (support)
        /// </summary>
        [DataMember]
        public virtual bool IsPrintable { get; set; }
    }

}
