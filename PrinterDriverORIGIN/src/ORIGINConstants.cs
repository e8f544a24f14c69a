/*
 * Maps each OriginEnvironment value to the GraphQL endpoint the driver calls, and holds the string
 * keys used for printer options. The option keys are compile-time constants, so callers get the
 * literal copied in at build time.
 */
using System.Collections.Generic;

namespace PrinterDriverORIGIN
{

    public class ORIGINConstants
    {
        /// <summary>
        /// The initializer adds four environments, and looking up any other value throws
        /// KeyNotFoundException, so a new enum member needs an entry here.
        /// </summary>
        public static readonly Dictionary<OriginEnvironment, string> Environments = new Dictionary<OriginEnvironment, string>()
        {
            { OriginEnvironment.Production, "https://api.printcloud.example/graphql" },
            { OriginEnvironment.QA, "https://apiqa.printcloud.example/graphql" },
            { OriginEnvironment.Development, "https://api.dev.printcloud.example/graphql" },
            { OriginEnvironment.Local, "http://localhost:6744/graphql" },
        };

        public static class PrinterOptions
        {
            /// <summary>
            /// Keys mix snake_case and camelCase, so each must be used exactly as written.
            /// </summary>
            public const string MODEL_ID = "model_id";
            public const string MATERIAL_ID = "material_id";
            public const string PRINTER_ID = "printer_id";
            public const string RESOLUTION = "resolution";

            /// <summary>
            /// Controls the image output of slices; resulting in the image size
            /// of width pixels x height pixels
            /// </summary>
            public const string RESOLUTION_PIXEL_SIZE_MICRONS = "pixelSizeMicrons";
            public const string RESOLUTION_HEIGHT_PIXELS = "heightPixels";
            public const string RESOLUTION_WIDTH_PIXELS = "widthPixels";

            public const string TRAY_NAME = "trayName";
            public const string TRAY_LENGTH = "trayLength";
            public const string TRAY_WIDTH = "trayWidth";

            public const string DOMAIN = "domain";
        }

    }
}
