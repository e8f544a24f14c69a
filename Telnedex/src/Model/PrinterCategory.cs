/*
 * Builds a fixed registry of printer categories, one per listed PrinterType, each carrying display
 * labels and a model string, and groups types into families that decide purge and tower behaviour.
 * Static initializers run in textual order: the family sets and the empty _categories dictionary
 * are created first, then constructing each entry of _all registers it in _categories, and finally
 * the static constructor merges families into VariableWidthRoadsPrinterTypes. FromPrinterType is
 * the lookup that PrinterTypeExtensions goes through.
 */
using System;
using System.Collections.Generic;
using Telnedex.Extensions;
using Newtonsoft.Json;

namespace Telnedex.Model
{
    public class PrinterCategory
    {
        /// <summary>
        /// Family sets are initialized above _all and before the static constructor runs, so
        /// membership tests in the properties and the union below see them populated.
        /// </summary>
        public static readonly HashSet<PrinterType> DoradoPrinterTypes = new HashSet<PrinterType>(new[] {
            PrinterType.dorado1, PrinterType.dorado2, PrinterType.dorado3, PrinterType.dorado4, PrinterType.dorado5,
            PrinterType.dorado6, PrinterType.dorado7, PrinterType.dorado8, PrinterType.dorado9
        });

        /// <summary>
        /// Only tarpon1 is in this set; it shares the Purge tower default with the dorado family.
        /// </summary>
        public static readonly HashSet<PrinterType> MultiextruderPrinterTypes = new HashSet<PrinterType>(
            new[] {PrinterType.tarpon1});

        public static readonly HashSet<PrinterType> UprintsPrinterTypes = new HashSet<PrinterType>
        {
            PrinterType.hana,
            PrinterType.kaila,
            PrinterType.molokai,
            PrinterType.paia,
        };

        public static readonly HashSet<PrinterType> DimensionsPrinterTypes = new HashSet<PrinterType>
        {
            PrinterType.kona,
            PrinterType.lanai,
            PrinterType.oahu,
            PrinterType.schooner,
            PrinterType.sst1230,
            PrinterType.bst1230,
            PrinterType.dimension,
        };

        public static readonly HashSet<PrinterType> NineHundredPrinterTypes = new HashSet<PrinterType>(new[]
        {
            PrinterType.lffs, PrinterType.f900
        });

        /// <summary>
        /// Public and not readonly; assigned once in the static constructor from three explicitly
        /// listed types plus the dorado, nine-hundred and multi-extruder sets.
        /// </summary>
        public static HashSet<PrinterType> VariableWidthRoadsPrinterTypes;

        /// <summary>
        /// Must be declared above _all: each constructor call in _all writes into this dictionary,
        /// so it has to exist before those initializers run.
        /// </summary>
        private static readonly Dictionary<PrinterType, PrinterCategory> _categories =
            new Dictionary<PrinterType, PrinterCategory>();

        private readonly PrinterType _type;
        private readonly string _typeLabel;
        private readonly string _genderShortString;
        private readonly string _model;

        /// <summary>
        /// Kept to force construction; each entry registers itself in _categories through the
        /// constructor, and only types listed here can be looked up.
        /// </summary>
        private static readonly PrinterCategory[] _all = new[]
        {
            new PrinterCategory(PrinterType.bst1230, "Dimension BST 1200es", "BST 1200es", "bst1200es"),
            new PrinterCategory(PrinterType.dimension, "Dimension/BST/BST 768", "BST 768", "bst768"),
            new PrinterCategory(PrinterType.dorado1, "Brisavia F170", "F170", "dorado1"),
            new PrinterCategory(PrinterType.dorado2, "Brisavia F270", "F270", "dorado2"),
            new PrinterCategory(PrinterType.dorado3, "Brisavia F370", "F370", "dorado3"),
            new PrinterCategory(PrinterType.dorado4, "Brisavia F120", "F120", "dorado4"),
            new PrinterCategory(PrinterType.dorado5, "Brisavia F770", "F770", "dorado5"),
            new PrinterCategory(PrinterType.dorado6, "Brisavia F375M", "F375M", "dorado6"),
            new PrinterCategory(PrinterType.hana, "uPrint", "uPrint", "uprint"),
            new PrinterCategory(PrinterType.kahuku, "Fortus 380mc", "380mc", "telnedex4"),
            new PrinterCategory(PrinterType.kaila, "uPrint SE", "uPrint SE", "uprint3"),
            new PrinterCategory(PrinterType.kapaa, "Fortus 250mc", "250mc", "telnedex1"),
            new PrinterCategory(PrinterType.kona, "Dimension SST 1200", "SST 1200", "sst1200"),
            new PrinterCategory(PrinterType.lanai, "Dimension Elite", "Elite", "elite"),
            new PrinterCategory(PrinterType.lffs, "Fortus 900mc", "900mc", "900mc"),
            new PrinterCategory(PrinterType.f900, "Brisavia F900", "F900", "f900"),
            new PrinterCategory(PrinterType.mc360, "Fortus 360mc Small", "360mc Small", "360mcs"),
            new PrinterCategory(PrinterType.mc360l, "Fortus 360mc Large", "360mc Large", "360mcl"),
            new PrinterCategory(PrinterType.mercury, "Fortus 900mc sq", "900mc sq", "telnedex3"),
            new PrinterCategory(PrinterType.molokai, "uPrint SE Plus", "uPrint SE Plus", "uprint4"),
            new PrinterCategory(PrinterType.oahu, "Dimension BST 1200", "BST 1200", "bst1200"),
            new PrinterCategory(PrinterType.paia, "uPrint Plus", "uPrint Plus", "uprint2"),
            new PrinterCategory(PrinterType.schooner, "Dimension SST/SST 768", "SST 768", "sst768"),
            new PrinterCategory(PrinterType.sst1230, "Dimension SST 1200es", "SST 1200es", "sst1200es"),
            new PrinterCategory(PrinterType.vt2l, "Fortus 400mc Large", "400mc Large", "400mcl"),
            new PrinterCategory(PrinterType.vt2s, "Fortus 400mc Small", "400mc Small", "400mcs"),
            new PrinterCategory(PrinterType.waikiki, "Fortus 450mc", "450mc", "telnedex2"),
            new PrinterCategory(PrinterType.kula, "Fortus 380mc Carbon Fiber Edition", "Fortus 380mc CFE", "telnedex7"),
            new PrinterCategory(PrinterType.tarpon1, "Brisavia F3300", "F3300", "tarpon1"),
            new PrinterCategory(PrinterType.dorado7, "Brisavia F190 CR", "F190 CR", "dorado7"),
            new PrinterCategory(PrinterType.dorado8, "Brisavia F370 CR", "F370 CR", "dorado8"),
            new PrinterCategory(PrinterType.dorado9, "Brisavia F870", "F870", "dorado9"),            
        };

        public bool SupportsPurgePart
        {
            get
            {
                // Example: hana is in UprintsPrinterTypes, so false; kapaa is in neither set, so
                // true.
                return !(UprintsPrinterTypes.Contains(_type) ||
                         DimensionsPrinterTypes.Contains(_type));
            }
        }

        public static bool SupportsPurgeTab(PrinterType type)
        {
            // Example: dorado1 gives true, dorado5 and dorado9 give false, and any type outside
            // the dorado set, such as tarpon1, gives false.
            return DoradoPrinterTypes.Contains(type)
                   && type != PrinterType.dorado5
                   && type != PrinterType.dorado9;
        }

        /// <summary>
        /// Runs after all static field initializers, so the family sets it unions are already
        /// filled.
        /// </summary>
        static PrinterCategory()
        {
            //This list is for VERY special consideration of both custom multimaterial printers, and nozzles with different sizes. It is the list of printers that can support having a printhead with a width greater than 1 cube
            var varWidthRoads = new HashSet<PrinterType>()
            {
                PrinterType.waikiki,
                PrinterType.kahuku,
                PrinterType.kula,
            };

            //unite the dorados, nine hundreds and multiextruders
            varWidthRoads.UnionWith(DoradoPrinterTypes);
            varWidthRoads.UnionWith(NineHundredPrinterTypes);
            varWidthRoads.UnionWith(MultiextruderPrinterTypes);
            VariableWidthRoadsPrinterTypes = varWidthRoads;
        }


        private PrinterCategory(PrinterType type, string typeLabel, string genderShortString,
            string model)
        {
            _type = type;
            _typeLabel = typeLabel;
            _genderShortString = genderShortString;
            _model = model;
            // Indexer assignment rather than Add, so a repeated type would replace the earlier
            // category instead of throwing.
            _categories[type] = this;
        }

        public CmbTowerType DefaultTowerType
        {
            get
            {
                // Worked cases: kona returns None; dorado3 and tarpon1 return Purge; kahuku and
                // lffs return Sacrificial.
                if (!SupportsPurgePart)
                {
                    return CmbTowerType.None;
                }
                if (IsDorado || IsMultiExtruder)
                {
                    return CmbTowerType.Purge;
                }
                return CmbTowerType.Sacrificial;
            }
        }

        /// <summary>
        /// JsonIgnore keeps the family flags out of Newtonsoft.Json output, while unmarked computed
        /// properties such as SupportsPurgePart and DefaultTowerType are still serialized.
        /// </summary>
        [JsonIgnore]
        public bool IsDorado { get { return DoradoPrinterTypes.Contains(_type); } }

        [JsonIgnore]
        public bool IsMultiExtruder { get { return MultiextruderPrinterTypes.Contains(_type); } }

        public PrinterType Type
        {
            get { return _type; }
        }

        public string TypeLabel
        {
            get { return _typeLabel; }
        }

        public string GenderShortString
        {
            get { return _genderShortString; }
        }

        public string Model
        {
            get { return _model; }
        }

        /// <summary>
        /// Dictionary indexer: a type with no entry in _all throws KeyNotFoundException.
        /// </summary>
        internal static PrinterCategory FromPrinterType(PrinterType type)
        {
            return _categories[type];
        }
    }
}
