using System.Collections.Generic;

namespace PJService.Data.ColorTransformations
{
    /// <summary>
    /// color transformation input
    /// </summary>
    public class Transformation
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="Transformation"/> class.
        /// </summary>
        public Transformation()
        {
            // All three resin lists start empty rather than null.
            ResinIds = new List<int>();
            ResinNames = new List<string>();
            RequiredResins = new List<int>();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the transformation id.
        /// </summary>
        /// <value>
        /// The transformation id.
        /// </value>
        public string TransformationId { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the input file path.
        /// </summary>
        /// <value>
        /// The input file path.
        /// </value>
        public string InputFilePath { get; set; }

        /// <summary>
        /// Gets or sets the output file path.
        /// </summary>
        /// <value>
        /// The output file path.
        /// </value>
        public string OutputFilePath { get; set; }

        /// <summary>
        /// Gets or sets the rendering type id.
        /// </summary>
        public int RenderingTypeId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is custom.
        /// </summary>
        public bool IsCustom { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is blue noise.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is blue noise; otherwise, <c>false</c>.
        /// </value>
        public bool IsBlueNoise { get; set; }

        /// <summary>
        /// Gets or sets the resin ids.
        /// </summary>
        public List<int> ResinIds { get; set; }

        /// <summary>
        /// Gets or sets the required resins.
        /// </summary>
        public List<int> RequiredResins { get; set; }

        /// <summary>
        /// Gets or sets the resin names.
        /// </summary>
        public List<string> ResinNames { get; set; }

        /// <summary>
        /// Gets or sets the core resin id.
        /// </summary>
        public int CoreResinId { get; set; }

        /// <summary>
        /// Gets or sets the primary for color picker.
        /// </summary>
        public uint PrimaryForColorPicker { get; set; }

        /// <summary>
        /// Gets or sets the primary for texture.
        /// </summary>
        public uint PrimaryForTexture { get; set; }

        /// <summary>
        /// Gets or sets the primary for transparency.
        /// </summary>
        public uint PrimaryForTransparency { get; set; }
        #endregion
    }
}
