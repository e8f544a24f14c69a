/*
 * Classifies printer modeler type strings into families and maps each type to a version pair. Only
 * ModelerCanAcceptBuildMode lowercases its input; every other check compares exact strings, so
 * callers must pass lowercase names. Several families overlap: the D class sits inside the P and H
 * classes, and mercury sits in the T, T-not-VT2, screw pump and horizontal checks. The T class
 * splits into the T-not-VT2 and VT2 sets with no overlap, and the P class splits the same way into
 * the P-not-H and H sets.
 */
using System;

namespace FDMStatusTypes.StatusParsing.Utility
{
    public static class SpdqUtils
    {
        public static bool ModelerCanAcceptBuildMode(string modelerType)
        {
            // Lowercasing first means "Fox" or "FOX" are accepted here too.
            modelerType = modelerType.ToLowerInvariant();
            // The accepted names match the T class list plus the D class, so a new T class type
            // has to be added to both methods.
            return (modelerType == "titanti" || modelerType == "caesarb" || modelerType == "caesarc" 
                || modelerType == "caesara" || modelerType == "caesarx" || modelerType == "fox"
                || modelerType == "mc360" || modelerType == "mc360l"
                || modelerType == "vt2s" || modelerType == "vt2l" || modelerType == "lffs" || modelerType == "f900" || modelerType == "mercury"
                || modelerType == "kahuku" || modelerType == "kula" || SpdqUtils.IsModelerDClass(modelerType) ||  modelerType == "waikiki");
        }

        public static bool IsModelerTClass(string modelerType)
        {
            return (modelerType == "fox" || modelerType == "waikiki" || modelerType == "kahuku" || modelerType == "kula" || modelerType == "titanti" || modelerType == "lffs" || modelerType == "f900" || modelerType == "mercury" || modelerType == "caesara"
                || modelerType == "caesarb" || modelerType == "caesarc" || modelerType == "caesarx" || modelerType == "mc360" || modelerType == "mc360l" || modelerType == "vt2s" || modelerType == "vt2l");
        }

        /// <summary>
        /// Together with IsModelerVT2Class this covers exactly the names in IsModelerTClass, with
        /// no name in both.
        /// </summary>
        public static bool isModelerTNotVT2Class(string modelerType)
        {
            return (modelerType == "fox" || modelerType == "titanti" || modelerType == "caesara"
                || modelerType == "caesarb" || modelerType == "caesarc" || modelerType == "caesarx" || modelerType == "mercury");
        }

        public static bool IsModelerVT2Class(string modelerType)
        {
            // New VT2 machines included.
            return (modelerType == "vt2s" || modelerType == "waikiki" || modelerType == "kahuku" || modelerType == "kula" || modelerType == "mc360" || modelerType == "mc360l" || modelerType == "lffs" || modelerType == "f900" || modelerType == "vt2l");
        }

        public static bool IsModelerSClass(string modelerType)
        {
            return (modelerType == "solo");
        }

        //all new d class printers
        public static bool IsModelerDClass(string modelerType)
        {
            return (modelerType == "dorado1" || modelerType == "dorado2" || modelerType == "dorado3" || modelerType == "dorado4" || modelerType == "dorado5" || modelerType == "dorado6" || modelerType == "dorado7"
                || modelerType == "dorado8" || modelerType == "dorado9");
        }

        //tarpon class printer
        public static bool IsModelerTarponClass(string modelerType)
        {
            return (modelerType == "tarpon1");
        }


        /// <summary>
        /// Identical types always match. Otherwise only an mc360, mc360l, vt2s or vt2l first
        /// argument counts, and any second argument containing "mc360" or "vt2" matches it. E.g.
        /// ("vt2s", "mc360l") is true, while ("lffs", "vt2s") is false even though lffs is in the
        /// VT2 class. The check is case-sensitive and not symmetric.
        /// </summary>
        public static bool IsCompatibleVT2Modeler(string modelerType1, string modelerType2)
        {
            if (modelerType1 == modelerType2)
            {
                return true;
            }
            // New VT2 machines included.
            if (modelerType1 == "mc360" || modelerType1 == "mc360l")
            {
                // Substring tests accept any name containing these fragments, not only the four
                // listed types.
                if (modelerType2.IndexOf("mc360", StringComparison.InvariantCulture) >= 0 || modelerType2.IndexOf("vt2", StringComparison.InvariantCulture) >= 0)
                {
                    return true;
                }
            }
            if (modelerType1 == "vt2s" || modelerType1 == "vt2l")
            {
                if (modelerType2.IndexOf("mc360", StringComparison.InvariantCulture) >= 0 || modelerType2.IndexOf("vt2", StringComparison.InvariantCulture) >= 0)
                {
                    return true;
                }
            }
            return false;
        }

        public static bool IsModelerScrewPumpClass(string modelerType)
        {
            return modelerType == "mercury";
        }

        public static bool IsModelerHorizontalClass(string modelerType)
        {
            return (modelerType == "mercury");
        }

        /// <summary>
        /// D class names count as P class, and through IsModelerHClass as H class as well.
        /// </summary>
        public static bool IsModelerPClass(string modelerType)
        {
            return (modelerType == "mariner" ||
                    modelerType == "dimension" ||
                    modelerType == "schooner" ||
                    modelerType == "spinnaker" ||
                    modelerType == "200mc" ||
                    modelerType == "kapaa" ||
                    SpdqUtils.IsModelerDClass(modelerType) ||
                    modelerType == "bst1230" ||
                    modelerType == "sst1230" ||
                    modelerType == "oahu" ||
                    modelerType == "kona" ||
                    modelerType == "lanai" ||
                    modelerType == "lahaina" ||
                    modelerType == "kapalua" ||
                    modelerType == "paia" ||
                    modelerType == "kaila" ||
                    modelerType == "molokai" ||
                    modelerType == "hana"
                   );
        }

        /// <summary>
        /// Together with IsModelerHClass this covers exactly the P class names, with no name in
        /// both.
        /// </summary>
        public static bool isModelerPNotHClass(string modelerType)
        {
            return (modelerType == "mariner" ||
                    modelerType == "dimension" ||
                    modelerType == "schooner" ||
                    modelerType == "lanai" ||
                    modelerType == "spinnaker" ||
                    modelerType == "200mc"
                   );
        }

        public static bool IsModelerHClass(string modelerType)
        {
            return (modelerType == "oahu" ||
                    modelerType == "kapaa" ||
                    SpdqUtils.IsModelerDClass(modelerType) ||
                    modelerType == "bst1230" ||
                    modelerType == "sst1230" ||
                    modelerType == "kona" ||
                    modelerType == "lahaina" ||
                    modelerType == "kapalua"  ||
                    modelerType == "paia" ||
                    modelerType == "kaila" ||
                    modelerType == "molokai" ||
                    modelerType == "hana"
                   );
        }

        //returns true for all modelers that are running UPrint firmware
        public static bool IsModelerUPrintClass(string modelerType)
        {
            // Every name here is also in the H class.
            return (modelerType == "hana" || modelerType == "paia" || modelerType == "kaila" || modelerType == "molokai"
                            || modelerType == "lahaina" || modelerType == "kapalua");
        }

        public static bool IsModelerQMClass(string modelerType)
        {
            return (modelerType == "quantum");
        }

       /// <summary>
       /// The first matching branch sets the pair, and the branches do not share names. E.g.
       /// "waikiki" gives 9.9, "dorado3" gives 9.6, "tarpon1" gives 10.1, and an unknown type falls
       /// through to 8.9.
       /// </summary>
       public static void ModelerCmbVersion(string modelerType, out int major, out int minor)
       {
            if (modelerType == "solo")
            {
                major = 9;
                minor = 1;
            }
            else if ((modelerType == "vt2l") || (modelerType == "vt2s") || (modelerType == "mc360l") || (modelerType == "mc360"))
            {
                major = 9;
                minor = 3;
            }
            // New VT2 machines included.
            else if ((modelerType == "waikiki") || (modelerType == "kahuku") || (modelerType == "kula"))
            {
                major = 9;
                minor = 9;
            }
            else if (modelerType == "lffs")
            {
                major = 9;
                minor = 7;
            }
            else if (modelerType == "f900")
            {
                major = 9;
                minor = 7;
            }
            else if (modelerType == "mercury")
            {
                major = 9;
                minor = 3;
            }
            else if (SpdqUtils.IsModelerDClass(modelerType))
           {
               major = 9;
               minor = 6;
           }
            else if ((modelerType == "kapaa") ||
                (modelerType == "200mc") ||
                (modelerType == "spinnaker"))
            {
                // Hack: These printers are pretending to be 8.3 printers via
                // the twin.  Include them in the accepted list of versions
                // until we have real 200mc, spinnaker, and 300d printers.
                major = 9;
                minor = 1;
            }
            else if (modelerType == "quantum")
            {
                major = 8;
                minor = 9;
            }
           else if ((modelerType == "titanti") || (modelerType == "caesarc") || (modelerType == "caesarb")
               || (modelerType == "caesara") || (modelerType == "caesarx") || (modelerType == "fox"))
           {
               major = 9;
               minor = 1;
           }
            else if ((modelerType == "hana") || (modelerType == "paia") || (modelerType == "kaila") || (modelerType == "molokai")
                            || (modelerType == "lahaina") || (modelerType == "kapalua"))
            {
                major = 9; // Just use current values.
                minor = 1;
            }
            else if ((modelerType == "sst1230") || (modelerType == "bst1230") || (modelerType == "kona") || (modelerType == "oahu")
                || (modelerType == "lanai")  || (modelerType == "schooner") || (modelerType == "dimension") || (modelerType == "mariner"))
            {
                major = 8; // Use old values for legacy support.
                minor = 9;
            }
            else if (SpdqUtils.IsModelerTarponClass(modelerType))
            {
                major = 10;
                minor = 1;
            }
            else
            {
                major = 8;
                minor = 9;
            }
           
       }

        public static bool IsRandDMaterial(string partMaterial)
        {
            // Exact, case-sensitive match against RD1 to RD5.
            return partMaterial == "RD1" || partMaterial == "RD2" || partMaterial == "RD3" || partMaterial == "RD4" || partMaterial == "RD5";
        }

        public static bool IsCameraSupported(string modelerType)
        {
            // Covers lffs, f900, mercury, tarpon1 and every D class name.
            return modelerType == "lffs" || modelerType == "f900" || modelerType == "mercury" || modelerType =="tarpon1" ||  IsModelerDClass(modelerType);
        }
    }
}
