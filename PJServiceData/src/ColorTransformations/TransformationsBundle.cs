using System.Collections.Generic;
using System.Xml.Serialization;

namespace PJService.Data.ColorTransformations
{
    /// <summary>
    /// Transformations bundle that are available to designer
    /// </summary>
    public class TransformationsBundle
    {
        #region ctor

        public TransformationsBundle()
        {
            // The list starts empty so callers can add transformations without a null check.
            Transformation = new List<Transformation>();
        }

        #endregion ctor

        #region Properties

        /// <summary>
        /// Gets or sets the default transformation unique id for color picker.
        /// </summary>
        public string DefaultTransformationUniqueIdForColorPicker { get; set; }

        /// <summary>
        /// Gets or sets the default transformation unique id for texture.
        /// </summary>
        public string DefaultTransformationUniqueIdForTexture { get; set; }

        /// <summary>
        /// Gets or sets the default transformation unique id for transparency.
        /// </summary>
        public string DefaultTransformationUniqueIdForTransparency { get; set; }

        /// <summary>
        /// Gets or sets the transformations.
        /// </summary>
        /// <value>
        /// The transformations.
        /// </value>
        public List<Transformation> Transformation { get; set; }
        #endregion
    }
}
