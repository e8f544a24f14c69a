/*
 * Holds the app-wide constants: input limits, folder and log paths built from app settings, the
 * material catalog and per-platform lookup tables. Each platform array is used to declare which
 * printers a material supports, and the dictionaries give each platform its default material name
 * and two numeric codes. All of these are static fields. They are built when DicomToPrintConsts is
 * first touched, so a problem in the app settings shows up as an exception on that first access.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;
using DicomToPrint.Models;

namespace DicomToPrint
{
    public static class DicomToPrintConsts
    {
        /// <summary>
        /// Validation bounds. MaterialValueMinimumExclusive is exclusive, so a material value must
        /// be greater than -200; -200 itself is rejected.
        /// </summary>
        public class InputsLimits
        {
            public const int CtTubeVoltageKvpMinimum = 1;
            public const int CtTubeVoltageKvpMaximum = 1000;
            public const int MaterialValueMinimumExclusive = -200;
            public static readonly decimal CoatingThicknessMinimum = 0.3m;
            public static readonly decimal CoatingThicknessMaximum = 20.0m;
            public const int ProfileIdMaxLength = 100;
            /// <summary>
            /// Formats with at most one decimal and always a '.' separator, whatever the user's
            /// culture: 0.3m gives "0.3" and 20.0m gives "20".
            /// </summary>
            public static string GetStringValue(decimal input) => input.ToString("0.#", CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// AppSettings returns null for a missing key and Path.Combine then throws. Because this is
        /// a static initializer, that failure surfaces as a TypeInitializationException on the
        /// first use of any member of this class.
        /// </summary>
        public static readonly string DefaultDatabasesFolderFullPath = System.IO.Path.Combine(ConfigurationManager.AppSettings["StudioDataFolder"], "ClientDB");
        /// <summary>
        /// Read by Program.InitializeLoggerParameters inside a try block, so a missing logger key
        /// is logged as fatal rather than stopping startup.
        /// </summary>
        public static readonly string LogsFullPath = System.IO.Path.Combine(ConfigurationManager.AppSettings["LoggerFolder"], ConfigurationManager.AppSettings["LoggerFileName"]);
        public const string CalibrationGuideUrl = "https://docs.printer-vendor.example/guide/anatomy-twin-calibration";

        private static readonly PrinterPlatform[] J7J8Platforms = new PrinterPlatform[] {
            PrinterPlatform.J850DigitalAnatomy,
            PrinterPlatform.J750DigitalAnatomy,
        };

        private static readonly PrinterPlatform[] J5Platforms = new PrinterPlatform[] {
            PrinterPlatform.J5DigitalAnatomy,
        };

        /// <summary>
        /// The order is J5DigitalAnatomy, then J850DigitalAnatomy, then J750DigitalAnatomy, because
        /// J5Platforms comes first in the Concat.
        /// </summary>
        private static readonly PrinterPlatform[] AllPlatforms = J5Platforms.Concat(J7J8Platforms).ToArray();

        /// <summary>
        /// Catalog of every selectable material with its platform list. Entries given AllPlatforms
        /// appear on all three printers, the others on only the J7J8 or J5 group. Only materials
        /// with isTransparentMaterial false carry a transparentMaterialName, and some of those also
        /// leave it null.
        /// </summary>
        public static readonly List<MaterialProfile> AllMaterials = new List<MaterialProfile>()
        {
            MaterialProfile.Init("VeroBlack", new byte[] {26,26,29 }, platforms: AllPlatforms,
                transparentMaterialName: "VeroBlackPlus", isTransparentMaterial: false),

            MaterialProfile.Init("VeroCY-V", new byte[] {0,137,166,203 }, platforms: AllPlatforms,
                transparentMaterialName: "VeroCyan-V", isTransparentMaterial: false),

            MaterialProfile.Init("VeroMGT-V", new byte[] {198,0,88,223 }, platforms: AllPlatforms,
                transparentMaterialName: "VeroMagenta-V", isTransparentMaterial: false),

            MaterialProfile.Init("VeroYL-V", new byte[] { 240, 197, 0, 153 }, platforms: AllPlatforms,
                transparentMaterialName: "VeroYellow-V", isTransparentMaterial: false),

            MaterialProfile.Init("MED610", new byte[] { 192,192,207,58 }, platforms: AllPlatforms,
                transparentMaterialName: null, isTransparentMaterial: true),
            
            MaterialProfile.Init("BoneMatrix", new byte[] { 187,224,227 }, platforms: AllPlatforms,
                transparentMaterialName: null, isTransparentMaterial: false),

            MaterialProfile.Init("VeroPureWht", new byte[] { 255,255,255 }, platforms: J7J8Platforms,
                transparentMaterialName: "VeroPureWhite", isTransparentMaterial: false),

            MaterialProfile.Init("VeroClear", new byte[] { 192,192,206,58 }, platforms: J7J8Platforms,
                transparentMaterialName: null, isTransparentMaterial: true),

            MaterialProfile.Init("VeroCyan", new byte[] { 0,90,158 }, platforms: J7J8Platforms,
                transparentMaterialName: null, isTransparentMaterial: false),

            MaterialProfile.Init("VeroMgnt", new byte[] { 166,33,98 }, platforms: J7J8Platforms,
                transparentMaterialName: "VeroMagenta", isTransparentMaterial: false),

            MaterialProfile.Init("VeroYellow", new byte[] { 200,189,3 }, platforms: J7J8Platforms,
                transparentMaterialName: null, isTransparentMaterial: false),

            MaterialProfile.Init("DraftGrey", new byte[] {185,185,185 }, platforms: J7J8Platforms,
                transparentMaterialName: null, isTransparentMaterial: false),

            MaterialProfile.Init("DraftWhite", new byte[] {240,240, 240}, platforms: J5Platforms,
                transparentMaterialName: null, isTransparentMaterial: false),
        };



        /// <summary>
        /// Each name here matches a catalog entry whose platform list includes that printer:
        /// DraftWhite is J5-only and VeroPureWht is J7J8-only.
        /// </summary>
        public static readonly Dictionary<PrinterPlatform, string> DefaultMaterials = new Dictionary<PrinterPlatform, string>()
        {
            {PrinterPlatform.J5DigitalAnatomy, "DraftWhite" },
            {PrinterPlatform.J750DigitalAnatomy, "VeroPureWht" },
            {PrinterPlatform.J850DigitalAnatomy, "VeroPureWht" },
        };

        /// <summary>
        /// Covers exactly the three platforms above. Reading any other PrinterPlatform through the
        /// indexer throws KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<PrinterPlatform, uint> PrinterPlatformMap = new Dictionary<PrinterPlatform, uint>()
        {
             {PrinterPlatform.J850DigitalAnatomy ,  62 },
             {PrinterPlatform.J750DigitalAnatomy ,  56 },
             {PrinterPlatform.J5DigitalAnatomy , 84 },
         };

        /// <summary>
        /// Every platform currently maps to the same mode value, 3.
        /// </summary>
        public static readonly Dictionary<PrinterPlatform, uint> PrintModesMap = new Dictionary<PrinterPlatform, uint>()
        {
             {PrinterPlatform.J850DigitalAnatomy ,  3 },
             {PrinterPlatform.J750DigitalAnatomy ,  3 },
             {PrinterPlatform.J5DigitalAnatomy , 3 },
        };

        /// <summary>
        /// Kept as text and within the 0.3–20 coating range. Note that GetStringValue(5.0m) yields
        /// "5", not "5.0".
        /// </summary>
        public static readonly string DefaultCoatingThickness = "5.0";
        public static readonly string DefaultOutputSubfolderName = "Digital Anatomy Twin";
    }
}
