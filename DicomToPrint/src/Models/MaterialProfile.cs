using System.Collections.Generic;

namespace DicomToPrint.Models
{
    /// <summary>
    /// A coating material of the catalogue in DicomToPrintConsts: its short name (handed to the
    /// engine), its colour and the platforms it may print on.
    /// </summary>
    public class MaterialProfile
    {
        public string Name { get; private set; }

        /// <summary>
        /// The longer name the catalogue gives some materials (e.g. VeroPureWht as VeroPureWhite);
        /// the short name otherwise.
        /// </summary>
        public string DisplayName => TransparentMaterialName ?? Name;

        public string TransparentMaterialName { get; private set; }
        public bool IsTransparentMaterial { get; private set; }

        /// <summary>RGB or RGBA bytes.</summary>
        public byte[] Rgba { get; private set; }

        public IReadOnlyList<PrinterPlatform> SupportedPlatforms { get; private set; }

        public static MaterialProfile Init(string name, byte[] rgba, PrinterPlatform[] platforms,
            string transparentMaterialName, bool isTransparentMaterial)
        {
            return new MaterialProfile
            {
                Name = name,
                Rgba = rgba,
                SupportedPlatforms = platforms,
                TransparentMaterialName = transparentMaterialName,
                IsTransparentMaterial = isTransparentMaterial
            };
        }
    }
}
