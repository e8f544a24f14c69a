/*
 * Classifies printer types into families and decides whether a printer can print variable-width
 * roads. That needs both a capable modeler type and a controller CMB version at or above that
 * family's minimum. Version strings are parsed as exactly two dot-separated integers and compared
 * major first, then minor. Parse and ToPrinterTypeString convert between protocol text and
 * PrinterTypes, special-casing the 200mc type, whose name cannot be a C# identifier as written.
 */
namespace FDMStatusTypes
{
    using System;

    public static class PrinterTypesExtensions
    {
        /// <summary>
        /// Minimum controller CMB version, 9.7, for the types IsNineHundreds accepts.
        /// </summary>
        private const int NINE_HUNDREDS_VWRF_MAJOR = 9;
        private const int NINE_HUNDREDS_VWRF_MINOR = 7;

        /// <summary>
        /// Minimum for Dorado types, 9.6; other capable types use the 9.9 pair below.
        /// </summary>
        private const int DORADO_VWRF_MAJOR = 9;
        private const int DORADO_VWRF_MINOR = 6;

        // Use the most permissive versions.
        private const int GENERAL_VWRF_MAJOR = 9;
        private const int GENERAL_VWRF_MINOR = 9;

        /// <summary>
        /// Convert string to the enum type
        /// </summary>
        /// <param name="printerType"></param>
        /// <returns></returns>
        public static PrinterTypes Parse(string printerType)
        {
            // hack - protocol uses _200mc which is a valid enum name already
            if (printerType == "200mc")
            {
                // An enum member name cannot start with a digit, so the protocol's "200mc" is
                // mapped onto the _200mc member before the lookup.
                printerType = "_200mc";
            }

            // Matching is exact and case-sensitive, so any other text throws. A null argument
            // throws ArgumentNullException from Enum.IsDefined.
            if (Enum.IsDefined(typeof(PrinterTypes), printerType))
            {
                return (PrinterTypes)Enum.Parse(typeof(PrinterTypes), printerType);
            }

            throw new Exception($"Unknown printer type [{printerType}]");
        }

        public static bool IsDorado(this PrinterTypes type)
        {
            return type == PrinterTypes.dorado1 ||
                   type == PrinterTypes.dorado2 ||
                   type == PrinterTypes.dorado3 ||
                   type == PrinterTypes.dorado4 ||
                   type == PrinterTypes.dorado5 ||
                   type == PrinterTypes.dorado6 ||
                   type == PrinterTypes.dorado7 ||
                   type == PrinterTypes.dorado8 ||
                   type == PrinterTypes.dorado9;
        }

        public static bool IsNineHundreds(this PrinterTypes type)
        {
            return type == PrinterTypes.lffs ||
                   type == PrinterTypes.f900;
        }

        public static bool ModelerSupportsVariableWidthRoads(this PrinterTypes type)
        {
            return IsDorado(type) ||
                   IsNineHundreds(type) ||
                   type == PrinterTypes.waikiki ||
                   type == PrinterTypes.kahuku ||
                   type == PrinterTypes.kula;
        }

        /// <summary>
        /// Checks run in order: modeler type, then version parse, then family threshold; an
        /// unparsable version always yields false. For example, "9.6" passes for a Dorado (not
        /// older than 9.6) but fails for an f900 (older than 9.7) and for waikiki (older than 9.9).
        /// </summary>
        public static bool ControllerSupportsVariableWidthRoads(this PrinterTypes type, string controllerCmbVersion)
        {
            if (!ModelerSupportsVariableWidthRoads(type))
            {
                return false;
            }

            int majorVersion, minorVersion;
            if (!TryParseControllerVersion(controllerCmbVersion, out majorVersion, out minorVersion))
            {
                return false;
            }

            if (IsNineHundreds(type))
            {
                return NewerVersion(majorVersion, minorVersion, NINE_HUNDREDS_VWRF_MAJOR, NINE_HUNDREDS_VWRF_MINOR);
            }
            else if (IsDorado(type))
            {
                return NewerVersion(majorVersion, minorVersion, DORADO_VWRF_MAJOR, DORADO_VWRF_MINOR);
            }
            else
            {
                return NewerVersion(majorVersion, minorVersion, GENERAL_VWRF_MAJOR, GENERAL_VWRF_MINOR);
            }
        }

        public static bool TryParseControllerVersion(string controllerCmbVersion, out int majorVersion, out int minorVersion)
        {
            // These values remain when the string is null, empty or does not split into exactly
            // two parts. Otherwise int.TryParse overwrites major, and also minor if major parsed,
            // setting 0 on failure, so outputs are only meaningful when true is returned.
            majorVersion = 8;
            minorVersion = 5;
            if (string.IsNullOrEmpty(controllerCmbVersion))
            {
                return false;
            }
            var splitVersion = controllerCmbVersion.Trim().Split('.');

            // Exactly two parts are required: "9.7" and " 9.7 " succeed, while "9" and "9.7.1"
            // return false.
            return (splitVersion.Length == 2 && (int.TryParse(splitVersion[0], out majorVersion) && int.TryParse(splitVersion[1], out minorVersion)));
        }

        public static bool NewerVersion(int cmbMajorVersion, int cmbMinorVersion, int major, int minor)
        {
            // Equal versions count as newer, so this is an at-or-above test against the threshold.
            return !OlderVersion(cmbMajorVersion, cmbMinorVersion, major, minor);
        }

        public static bool OlderVersion(int cmbMajorVersion, int cmbMinorVersion, int major, int minor)
        {
            // 9.6 against 9.7 is older (same major, smaller minor); 10.0 against 9.9 is not, since
            // the larger major decides.
            return (cmbMajorVersion < major || (cmbMajorVersion == major && cmbMinorVersion < minor));
        }

        /// <summary>
        /// Machinesettings in the server use _200mc as the printer type name, but the client expects mc200.
        /// </summary>
        /// <param name="type">the enum printer type</param>
        /// <returns>the printer type as a string</returns>
        public static string ToPrinterTypeString(this PrinterTypes type)
        {
            // The _200mc member is reported as "mc200", which differs from the "200mc" spelling
            // that Parse translates.
            if (type == PrinterTypes._200mc)
            {
                return "mc200";
            }
            else
            {
                return type.ToString();
            }
        }
    }
}
