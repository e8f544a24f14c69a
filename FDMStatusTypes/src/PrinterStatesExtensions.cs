/*
 * Translates between printer status text and the PrinterStates and MultiExtruderPrinterStates
 * enums, in both directions. Incoming status strings are lowercased and looked up in one of two
 * string-keyed tables. A failed lookup is logged and returned as UNKNOWN or UnknownType instead of
 * an exception. Outgoing display text comes from two enum-keyed tables, and a miss is shown as the
 * enum name wrapped in question marks. Each enum's parse table and display table are separate, so
 * a state needs an entry in both to go from text to display text. A separate parser matches exact
 * enum member names and does not use the status tables.
 */
namespace FDMStatusTypes
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using NLog;

    /// <summary>
    /// Utility methods for PrinterStates
    /// </summary>
    public static class PrinterStatesExtensions
    {
        /// <summary>
        /// Shared by both parse methods to record status strings that match no table entry,
        /// together with the caller's debugInfo.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Lookup info going from a string value to the PrinterStates value
        /// </summary>
        private static readonly Dictionary<string, PrinterStates> printerStateLookup =
            new Dictionary<string, PrinterStates>
            {
                { "unable to establish", PrinterStates.Disconnected },
                { "unable to get", PrinterStates.Disconnected },
                { "not connected", PrinterStates.Disconnected },
                { "disconnected", PrinterStates.Disconnected },
                { "not responding", PrinterStates.Disconnected },
                { "connecting", PrinterStates.Connecting },
                { "building", PrinterStates.Building },
                { "pause", PrinterStates.Pause },
                { "upgrade", PrinterStates.Upgrade },
                { "upgrading", PrinterStates.Upgrade },
                { "rebooting", PrinterStates.Rebooting },
                { "part done", PrinterStates.PartDone },
                { "pending start", PrinterStates.PendingStart },
                { "auto changeover", PrinterStates.AutoChangeover },
                { "cooldown", PrinterStates.CoolDown },
                { "out of material", PrinterStates.OutOfMaterial },
                { "idle", PrinterStates.Idle },
                { "waiting for part", PrinterStates.WaitingForPart },
                { "maintenance", PrinterStates.Maintenance },
                { "calibrating", PrinterStates.Calibrating },
                { "invalid modeler", PrinterStates.InvalidModeler },
                { "invalid printer", PrinterStates.InvalidModeler },
                { "rechecking modeler type", PrinterStates.RecheckingModelerType },
                { "modeler needs setup", PrinterStates.ModelerNeedsSetup },
                { "error", PrinterStates.Error },
                { "error loss of position", PrinterStates.Error },
                { "", PrinterStates.NA },
            };

        /// <summary>
        /// A look table to/from printer state to a string representing the printer state
        /// </summary>
        private static readonly Dictionary<PrinterStates, string> stateStringLookup =
            new Dictionary<PrinterStates, string>
            {
                { PrinterStates.AutoChangeover, "Auto Changeover" },
                { PrinterStates.Building, "Printing" },
                { PrinterStates.Calibrating, "Calibrating" },
                { PrinterStates.Connecting, "Connecting" },
                { PrinterStates.CoolDown, "Cool Down" },
                { PrinterStates.Disconnected, "Offline" },
                { PrinterStates.Error, "Error" },
                { PrinterStates.Idle, "Idle" },
                { PrinterStates.InvalidModeler, "Invalid Printer" },
                { PrinterStates.Maintenance, "Maintenance" },
                { PrinterStates.ModelerNeedsSetup, "Printer Needs Setup" },
                { PrinterStates.NA, "..." },
                { PrinterStates.OutOfMaterial, "Out of Material" },
                { PrinterStates.PartDone, "Part Done" },
                { PrinterStates.Pause, "Paused" },
                { PrinterStates.PendingStart, "Pending Start" },
                { PrinterStates.Rebooting, "Rebooting" },
                { PrinterStates.RecheckingModelerType, "Rechecking Printer Type" },
                { PrinterStates.UNKNOWN, "Unknown Status" },
                { PrinterStates.Upgrade, "Upgrade" },
                { PrinterStates.WaitingForPart, "Waiting for Part" },
            };

        /// <summary>
        /// Keys here are written without spaces ("partdone", "waitingforpart"), unlike the
        /// single-extruder table, so the same text may parse in one table and not the other. For
        /// example, "Part Done" lowercases to "part done", which gives PartDone through
        /// ToPrinterState but misses here and gives UnknownType. All keys are lowercase because
        /// lookups lowercase their input first.
        /// </summary>
        private static readonly Dictionary<string, MultiExtruderPrinterStates> multiExtruderPrinterStateLookup =
            new Dictionary<string, MultiExtruderPrinterStates>
            {
                { "unable to establish", MultiExtruderPrinterStates.Disconnected },
                { "unable to get", MultiExtruderPrinterStates.Disconnected },
                { "not connected", MultiExtruderPrinterStates.Disconnected },
                { "disconnected", MultiExtruderPrinterStates.Disconnected },
                { "not responding", MultiExtruderPrinterStates.Disconnected },
                { "building", MultiExtruderPrinterStates.Building },
                { "pause", MultiExtruderPrinterStates.Pause },
                { "upgrade", MultiExtruderPrinterStates.Upgrade },
                { "upgrading", MultiExtruderPrinterStates.Upgrade },
                { "partdone", MultiExtruderPrinterStates.PartDone },
                { "pendingstart", MultiExtruderPrinterStates.PendingStart },
                { "outofmaterial", MultiExtruderPrinterStates.OutOfMaterial },
                { "idle", MultiExtruderPrinterStates.Idle },
                { "waitingforpart", MultiExtruderPrinterStates.WaitingForPart },
                { "maintenance", MultiExtruderPrinterStates.Maintenance },
                { "calibrating", MultiExtruderPrinterStates.Calibrating },
                { "error", MultiExtruderPrinterStates.Error },
                { "waitingformaterialtodry", MultiExtruderPrinterStates.WaitingForMaterialToDry },
                { "cooldown", MultiExtruderPrinterStates.Cooldown },
                { "", MultiExtruderPrinterStates.NA },
            };

        /// <summary>
        /// Display text for multi-extruder states. NA and UnknownType have no entry, so
        /// MultiStateToLocalizedString renders them as "??NA??" and "??UnknownType??".
        /// </summary>
        private static readonly Dictionary<MultiExtruderPrinterStates, string> multiExtruderStateStringLookup =
            new Dictionary<MultiExtruderPrinterStates, string>
            {
                { MultiExtruderPrinterStates.Building, "Printing" },
                { MultiExtruderPrinterStates.Calibrating, "Calibrating" },
                { MultiExtruderPrinterStates.Disconnected, "Offline" },
                { MultiExtruderPrinterStates.Error, "Error" },
                { MultiExtruderPrinterStates.Idle, "Idle" },
                { MultiExtruderPrinterStates.Maintenance, "Maintenance" },
                { MultiExtruderPrinterStates.OutOfMaterial, "Out of Material" },
                { MultiExtruderPrinterStates.PartDone, "Part Done" },
                { MultiExtruderPrinterStates.Pause, "Paused" },
                { MultiExtruderPrinterStates.PendingStart, "Pending Start" },
                { MultiExtruderPrinterStates.Upgrade, "Upgrade" },
                { MultiExtruderPrinterStates.WaitingForPart, "Waiting for Part" },
                { MultiExtruderPrinterStates.Cooldown, "Cool Down" },
                { MultiExtruderPrinterStates.WaitingForMaterialToDry, "Waiting for Material to Dry" },
            };

        /// <summary>
        /// Converts a status enum to a localized string for display
        /// </summary>
        /// <param name="state">the input state</param>
        /// <returns>a string</returns>
        public static string ToLocalizedString(this PrinterStates state)
        {
            // A value missing from stateStringLookup makes the indexer throw KeyNotFoundException.
            // The catch turns that into visible placeholder text, so a UI binding such as
            // PrinterStatusItem.StatusString gets a string rather than an exception.
            try
            {
                return stateStringLookup[state];
            }
            catch
            {
                // An undefined numeric value such as (PrinterStates)99 renders as "??99??",
                // because enum formatting falls back to the number.
                return $"??{state}??";
            }
        }

        /// <summary>
        /// Converts a status enum to a localized string for display
        /// </summary>
        /// <param name="state">the input state</param>
        /// <returns>a string</returns>
        public static string MultiStateToLocalizedString(this MultiExtruderPrinterStates state)
        {
            // Same fallback as ToLocalizedString, but against the multi-extruder display table.
            try
            {
                return multiExtruderStateStringLookup[state];
            }
            catch
            {
                return $"??{state}??";
            }
        }

        /// <summary>
        /// Converts a printer status string into a PrinterStates status value.
        /// </summary>
        /// <param name="state">the input state</param>
        /// <param name="debugInfo">more info for debugging if there is an unknown state</param>
        /// <returns>the corresponding PrinterStates value</returns>
        public static PrinterStates ToPrinterState(this string state, string debugInfo)
        {
            // Matching ignores case because the input is lowercased with the invariant culture and
            // every key is lowercase. Surrounding whitespace is not trimmed, so " idle" misses.
            try
            {
                return printerStateLookup[state.ToLowerInvariant()];
            }
            catch (Exception e)
            {
                // Both a missing key and a null state (ToLowerInvariant throws on null) land here.
                // They are logged at Error level with debugInfo and return UNKNOWN, so callers
                // receive a value instead of an exception.
                Logger.Error(e, $"*** {nameof(PrinterStatesExtensions)}.{nameof(ToPrinterState)}, unrecognized state [{state}], {debugInfo}");
                return PrinterStates.UNKNOWN;
            }
        }

        /// <summary>
        /// Converts a multi extruder printer status string into a MultiExtruderPrinterStates status value. 
        /// </summary>
        /// <param name="state">the input state</param>
        /// <param name="debugInfo">more info for debugging if there is an unknown state</param>
        /// <returns>the corresponding MultiExtruderPrinterStates value</returns>
        public static MultiExtruderPrinterStates ToMultiPrinterState(this string state, string debugInfo)
        {
            try
            {                

                // Lowercased the same way as ToPrinterState, but looked up against the space-free
                // multi-extruder keys.
                return multiExtruderPrinterStateLookup[state.ToLowerInvariant()];
            }
            catch (Exception e)
            {
                Logger.Error(e, $"*** {nameof(PrinterStatesExtensions)}.{nameof(MultiExtruderPrinterStates)}, unrecognized state [{state}], {debugInfo}");
                // Failures, including null input, return UnknownType rather than throwing.
                return MultiExtruderPrinterStates.UnknownType;
            }
        }

        /// <summary>
        /// Returns all possible state strings
        /// </summary>
        /// <returns>a list of state strings</returns>
        public static IEnumerable<string> AllStates()
        {
            // Returns the dictionary's key view of printerStateLookup rather than a copy. It
            // includes alias strings that map to the same state, such as the five spellings of
            // Disconnected, as well as the empty-string key. Only single-extruder strings are
            // listed.
            return printerStateLookup.Keys;
        }

        /// <summary>
        /// Converts a string into an enums if it's there else it will return UNKNOWN
        /// </summary>
        /// <param name="stateString"></param>
        /// <returns></returns>
        public static PrinterStates EnumStringToPrinterState(this string stateString)
        {
            // Default returned when the text does not name a member.
            PrinterStates printerState = PrinterStates.UNKNOWN;
            // Unlike ToPrinterState, this matches enum member names exactly and case-sensitively:
            // "Idle" parses, but "idle" and numeric text such as "3" return UNKNOWN. A null
            // argument makes Enum.IsDefined throw ArgumentNullException, which is not caught.
            if (Enum.IsDefined(typeof(PrinterStates), stateString))
            {
                // Enum.Parse cannot fail here because IsDefined has already confirmed the exact
                // name.
                printerState = (PrinterStates)Enum.Parse(typeof(PrinterStates), stateString);
            }

            return printerState;
        }
    }
}
