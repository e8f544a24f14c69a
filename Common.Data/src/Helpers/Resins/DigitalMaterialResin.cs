using Common.Data.Enums;
using System.Runtime.Serialization;

namespace Common.Data.Helpers.Resins
{
    /// <summary>
    /// DigitalMaterialResin is the digital material resin
    /// </summary>
    [DataContract]
    public class DigitalMaterialResin : ActualRGBAResin
    {
        #region Construction
        /// <summary>
        /// Construction
        /// </summary>
        /// <param name="id"></param>
        public DigitalMaterialResin(int id, bool isPrintable)
            :base(id, eResinType.DigitalMaterial)
        {
            // Runs after the base constructor sets IsPrintable to true, so the argument decides
            // the final value.
            IsPrintable = isPrintable;
        }

        #endregion //End of Construction
    }
}
