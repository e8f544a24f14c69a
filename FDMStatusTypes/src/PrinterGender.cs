/*
 * Describes each known printer type with a display label, a short name and a model string, and
 * maps between types and labels. A process-wide pair of dictionaries is built lazily from a fixed
 * table of instances on first use and shared by every later lookup. One dictionary is keyed by
 * PrinterTypes and the other by label. The constructors are private, so callers obtain instances
 * through FromPrinterType. The class also holds string rules for comparing tray parameters and
 * materials. GetBaseMaterial reduces a material name to a base name, which JobMaterialMatch then
 * compares.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;

namespace FDMStatusTypes
{
    public class PrinterGender
    {
        private readonly PrinterTypes _type;
        private readonly string _typeLabel;
        private readonly string _genderShortString;
        private readonly string _model;

        private readonly string _buildServiceTypeName;
        private readonly Lazy<Dictionary<ParameterCategory, List<Tuple<string, string>>>> _parameters;

        /// <summary>
        /// ExecutionAndPublication makes concurrent first readers wait for a single run of
        /// createMappings. After that, all readers share the same dictionaries.
        /// </summary>
        private static readonly
            Lazy<Tuple<Dictionary<PrinterTypes, PrinterGender>, Dictionary<string, PrinterTypes>>>
            _mappings =
                new Lazy<Tuple<Dictionary<PrinterTypes, PrinterGender>, Dictionary<string, PrinterTypes>>>(
                    createMappings,
                    LazyThreadSafetyMode.ExecutionAndPublication);

        /// <summary>
        /// Item1 maps each type to its instance. Item2 maps each display label back to its type.
        /// </summary>
        private static Tuple<Dictionary<PrinterTypes, PrinterGender>, Dictionary<string, PrinterTypes>> createMappings()
        {
            var ret = new Dictionary<PrinterTypes, PrinterGender>();
            var reverse_lookup = new Dictionary<string, PrinterTypes>();
            var allNames = new[]
            {
                new PrinterGender(PrinterTypes.bst1230, "Dimension BST 1200es", "BST 1200es", "bst1200es"),
                new PrinterGender(PrinterTypes.caesara, "FDM Vantage i", "Vantage i", "vantagei"),
                new PrinterGender(PrinterTypes.caesarb, "FDM Vantage S", "Vantage S", "vantages"),
                new PrinterGender(PrinterTypes.caesarc, "FDM Vantage SE", "Vantage SE", "vantagese"),
                new PrinterGender(PrinterTypes.caesarx, "FDM Vantage X", "Vantage X", "vantagex"),
                new PrinterGender(PrinterTypes.connex, "Objet500 Connex", "Connex", "connex"),
                new PrinterGender(PrinterTypes.dimension, "Dimension/BST/BST 768", "BST 768", "bst768"),
                new PrinterGender(PrinterTypes.dorado1, "Brisavia F170", "F170", "f170"),
                new PrinterGender(PrinterTypes.dorado2, "Brisavia F270", "F270", "f270"),
                new PrinterGender(PrinterTypes.dorado3, "Brisavia F370", "F370", "f370"),
                new PrinterGender(PrinterTypes.dorado4, "Brisavia F120", "F120", "f120"),
                new PrinterGender(PrinterTypes.dorado5, "Brisavia F770", "F770", "f770"),
                new PrinterGender(PrinterTypes.dorado6, "Brisavia Dorado6", "Dorado6", "dorado6"),
                new PrinterGender(PrinterTypes.dorado7, "Brisavia F190 CR", "F190 CR", "f190cr"),
                new PrinterGender(PrinterTypes.dorado8, "Brisavia F370 CR", "F370 CR", "f370cr"),
                new PrinterGender(PrinterTypes.dorado9, "Brisavia F870", "F870", "f870"),
                new PrinterGender(PrinterTypes.fdm1650, "FDM 1650", "1650", "1650"),
                new PrinterGender(PrinterTypes.fdm2000, "FDM 2000", "2000", "2000"),
                new PrinterGender(PrinterTypes.fdm3000, "FDM 3000", "3000", "3000"),
                new PrinterGender(PrinterTypes.fox, "FDM Titan", "Titan", "titan"),
                new PrinterGender(PrinterTypes.hana, "uPrint", "uPrint", "uprint"),
                new PrinterGender(PrinterTypes.kahuku, "Fortus 380mc", "380mc", "telnedex4"),
                new PrinterGender(PrinterTypes.kaila, "uPrint SE", "uPrint SE", "uprint3"),
                new PrinterGender(PrinterTypes.kapaa, "Fortus 250mc", "250mc", "telnedex1"),
                new PrinterGender(PrinterTypes.kapalua, "HP Designjet Color 3D", "Designjet Color 3D", "is2"),
                new PrinterGender(PrinterTypes.kona, "Dimension SST 1200", "SST 1200", "sst1200"),
                new PrinterGender(PrinterTypes.lahaina, "HP Designjet 3D", "Designjet 3D", "is1"),
                new PrinterGender(PrinterTypes.lanai, "Dimension Elite", "Elite", "elite"),
                new PrinterGender(PrinterTypes.lffs, "Fortus 900mc", "900mc", "900mc"),
                new PrinterGender(PrinterTypes.f900, "Brisavia F900", "F900", "f900"),
                new PrinterGender(PrinterTypes.mariner, "Prodigy", "Prodigy", "prodigy"),
                new PrinterGender(PrinterTypes.mc360, "Fortus 360mc Small", "360mc Small", "360mcs"),
                new PrinterGender(PrinterTypes.mc360l, "Fortus 360mc Large", "360mc Large", "360mcl"),
                new PrinterGender(PrinterTypes.mercury, "Fortus 900mc sq", "900mc sq", "telnedex3"),
                new PrinterGender(PrinterTypes.molokai, "uPrint SE Plus", "uPrint SE Plus", "uprint4"),
                new PrinterGender(PrinterTypes.oahu, "Dimension BST 1200", "BST 1200", "bst1200"),
                new PrinterGender(PrinterTypes.paia, "uPrint Plus", "uPrint Plus", "uprint2"),
                new PrinterGender(PrinterTypes.quantum, "FDM Maxum/Quantum", "Maxum/Quantum", "maxum"),
                new PrinterGender(PrinterTypes.schooner, "Dimension SST/SST 768", "SST 768", "sst768"),
                new PrinterGender(PrinterTypes.solo, "Mojo", "Mojo", "mojo"),
                new PrinterGender(PrinterTypes.spinnaker, "Prodigy Plus", "Prodigy Plus", "pp768"),
                new PrinterGender(PrinterTypes.sst1230, "Dimension SST 1200es", "SST 1200es", "sst1200es"),
                new PrinterGender(PrinterTypes.tarpon1, "FDM F3300", "F3300", "f3300"),
                new PrinterGender(PrinterTypes.titanti, "FDM TitanTI", "TitanTI", "titanti"),
                new PrinterGender(PrinterTypes.vt2l, "Fortus 400mc Large", "400mc Large", "400mcl"),
                new PrinterGender(PrinterTypes.vt2s, "Fortus 400mc Small", "400mc Small", "400mcs"),
                new PrinterGender(PrinterTypes.waikiki, "Fortus 450mc", "450mc", "telnedex2"),
                new PrinterGender(PrinterTypes.kula, "Fortus 380mc Carbon Fiber Edition", "Fortus 380mc CFE", "telnedex7"),
                new PrinterGender(PrinterTypes._200mc, "mc200", "Fortus 200mc", "200mc", "200mc"),
                new PrinterGender(PrinterTypes.UNKNOWN, "UNK", "UNKNOWN", "UNKNOWN"),
                new PrinterGender(PrinterTypes.neutral, "ntrl", "Neutral", "neutral")
            };
            // Entries are stored with the indexer, so a repeated type or label would silently
            // replace the earlier entry instead of throwing.
            foreach (var item in allNames)
            {
                ret[item.Type] = item;
                reverse_lookup[item.TypeLabel] = item.Type;
            }

            return new Tuple<Dictionary<PrinterTypes, PrinterGender>, Dictionary<string, PrinterTypes>>(ret,
                reverse_lookup);
        }

        /// <summary>
        /// Uses the enum member's name as the build-service type name. Entries that need a
        /// different name call the five-argument constructor directly.
        /// </summary>
        private PrinterGender(PrinterTypes type, string typeLabel, string genderShortString, string model) : this(type,
            Enum.GetName(typeof(PrinterTypes), type), typeLabel, genderShortString, model)
        {
        }

        private PrinterGender(PrinterTypes type, string buildServiceTypeName, string typeLabel, string genderShortString,
            string model)
        {
            _type = type;
            _typeLabel = typeLabel;
            _genderShortString = genderShortString;
            _model = model;
            _buildServiceTypeName = buildServiceTypeName;
        }

        public PrinterTypes Type => _type;

        public string TypeLabel => _typeLabel;

        public string GenderShortString => _genderShortString;

        public string Model => _model;

        /// <summary>
        /// A null parameter never matches. An empty printer value matches anything. Otherwise the
        /// value must equal either string of the pair, ignoring case.
        /// </summary>
        public bool TrayParameterMatch(Tuple<string, string> match, string printerValue)
        {
            if (match == null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(printerValue))
            {
                return true;
            }

            return Match(match, printerValue);
        }

        /// <summary>
        /// Upper-cases the input, then tests the patterns in order, and the first match wins. A
        /// name ending in "-G" is kept as-is even if it also has a known prefix, so "ASA-G" stays
        /// "ASA-G" rather than "ASA". An unrecognised name comes back upper-cased. For example,
        /// "m30i" becomes "ABS-M30", and "P401..." becomes "P400".
        /// </summary>
        public static string GetBaseMaterial(string printerMaterial)
        {
            var printerMaterialUpper = printerMaterial.ToUpper();
            var modelMaterialBase = printerMaterialUpper;
            if (printerMaterialUpper.EndsWith("-G"))
            {
                modelMaterialBase = printerMaterialUpper;
            }
            else if (printerMaterialUpper.StartsWith("M30", StringComparison.InvariantCulture))
            {
                modelMaterialBase = "ABS-M30";
            }
            else if (printerMaterialUpper.StartsWith("P430", StringComparison.InvariantCulture))
            {
                modelMaterialBase = "P430";
            }
            else if (printerMaterialUpper.StartsWith("PCABS-FR", StringComparison.InvariantCulture))
            {
                // This prefix must be tested before plain "PCABS". With the order swapped,
                // "PCABS-FR..." would reduce to "PC-ABS".
                modelMaterialBase = "PCABS-FR";
            }
            else if (printerMaterialUpper.StartsWith("PCABS", StringComparison.InvariantCulture))
            {
                modelMaterialBase = "PC-ABS";
            }
            else if (printerMaterialUpper.StartsWith("PC-ABS_", StringComparison.InvariantCulture))
            {
                modelMaterialBase = "PC-ABS";
            }
            else if (printerMaterialUpper.StartsWith("ULT_", StringComparison.InvariantCulture))
            {
                modelMaterialBase = "ULT9085";
            }
            else if (printerMaterialUpper.StartsWith("ASA", StringComparison.InvariantCulture))
            {
                modelMaterialBase = "ASA";
            }
            else if (printerMaterialUpper.StartsWith("P400", StringComparison.InvariantCulture))
            {
                modelMaterialBase = "P400";
            }
            else if (printerMaterialUpper.StartsWith("P500", StringComparison.InvariantCulture))
            {
                modelMaterialBase = "P500";
            }
            else if (printerMaterialUpper.StartsWith("P401", StringComparison.InvariantCulture))
            {
                modelMaterialBase = "P400";
            }
            else if (printerMaterialUpper.StartsWith("P501", StringComparison.InvariantCulture))
            {
                modelMaterialBase = "P500";
            }
            else if (printerMaterialUpper.StartsWith("PLA_", StringComparison.InvariantCulture))
            {
                modelMaterialBase = "PLA";
            }
            else if (printerMaterialUpper.StartsWith("ABS_", StringComparison.InvariantCulture))
            {
                modelMaterialBase = "ABS";
            }
            else if (printerMaterialUpper.StartsWith("ANT840", StringComparison.InvariantCulture))
            {
                modelMaterialBase = "ANT840";
            }

            return modelMaterialBase;
        }

        /// <summary>
        /// The pair's first string is used as the job material. A null pair gives a null material,
        /// which JobMaterialMatch treats as a match, unlike TrayParameterMatch.
        /// </summary>
        public bool TrayMaterialMatch(Tuple<string, string> match, string modelMaterial)
        {
            var printerMaterial = match?.Item1;
            return JobMaterialMatch(printerMaterial, modelMaterial);
        }

        /// <summary>
        /// Either side empty counts as a match. Otherwise both are upper-cased, and the job
        /// material must equal the model's base name or a leading part of it. For example, job
        /// "ABS-M30" against model "m30i" reduces the model to "ABS-M30" and matches. Job "ULT"
        /// against "ult_tan" reduces the model to "ULT9085", then falls back to the leading "ULT"
        /// and matches.
        /// </summary>
        public bool JobMaterialMatch(string jobMaterial, string modelMaterial)
        {
            if (string.IsNullOrEmpty(jobMaterial) || string.IsNullOrEmpty(modelMaterial))
            {
                return true;
            }

            modelMaterial = modelMaterial.ToUpper(CultureInfo.InvariantCulture);
            jobMaterial = jobMaterial.ToUpper(CultureInfo.InvariantCulture);
            // The base is taken from the model material, not from the job material, despite the
            // variable name.
            var jobMaterialBase = GetBaseMaterial(modelMaterial);
            // When the model material has a recognised base that the job name does not equal and
            // the job name is shorter, only the model's leading characters are compared. Example:
            // job "P430" against model "P430XL" compares "P430" with "P430" and matches.
            if (!string.Equals(jobMaterialBase, modelMaterial, StringComparison.InvariantCulture) &&
                !string.Equals(jobMaterial, jobMaterialBase, StringComparison.InvariantCulture) &&
                jobMaterial.Length < modelMaterial.Length)
            {
                jobMaterialBase = modelMaterial.Substring(0, jobMaterial.Length);
            }

            // A model with no recognised base is compared whole. Job "FOO" matches model "foo" but
            // not "foobar".
            return string.Equals(jobMaterial, jobMaterialBase, StringComparison.InvariantCulture);
        }

        /// <summary>
        /// A value matches if it equals either string of the pair, ignoring case.
        /// </summary>
        private static bool Match(Tuple<string, string> parameter, string jobOrPrinterValue)
        {
            return string.Equals(parameter.Item1, jobOrPrinterValue, StringComparison.InvariantCultureIgnoreCase) ||
                   string.Equals(parameter.Item2, jobOrPrinterValue, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Returns null for a type that has no entry in the table.
        /// </summary>
        public static PrinterGender FromPrinterType(PrinterTypes type)
        {
            _mappings.Value.Item1.TryGetValue(type, out var ret);
            return ret;
        }

        /// <summary>
        /// Scans every entry with an ordinal, case-sensitive comparison, so "F370" does not match
        /// "f370".
        /// </summary>
        public static bool IsModelValid(string model)
        {
            var ret = false;
            foreach (var pair in _mappings.Value.Item1)
            {
                if (pair.Value.Model == model)
                {
                    ret = true;
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Lookup is by exact label, such as "Brisavia F370"; the short string and model strings
        /// are not checked.
        /// </summary>
        public static PrinterTypes? FromPrinterTypeLabel(string type)
        {
            // Null, empty and unknown labels all yield null rather than throwing.
            if (string.IsNullOrEmpty(type))
            {
                return null;
            }

            if (_mappings.Value.Item2.TryGetValue(type, out var ret))
            {
                return ret;
            }

            return null;
        }

        public override string ToString()
        {
            return $"{Type} ({TypeLabel})";
        }

        /// <summary>
        /// Decided by this fixed list of nine types, independently of the mapping table.
        /// </summary>
        public static bool TypeHasOneMaterial(PrinterTypes type)
        {
            switch (type)
            {
                case PrinterTypes.hana:
                case PrinterTypes.kaila:
                case PrinterTypes.kapaa:
                case PrinterTypes.kona:
                case PrinterTypes.molokai:
                case PrinterTypes.oahu:
                case PrinterTypes.paia:
                case PrinterTypes.schooner:
                case PrinterTypes.sst1230:
                    return true;
                default:
                    return false;
            }
        }
    }
}
