/*
 * Translates printer status values from single- and multi-extruder FDM printers into three other
 * forms: a display string, a shared GenericPrinterState, and a HealthCheckResult. Each conversion
 * is a lookup in a static table keyed by the state enum, with a fixed fallback when the key is
 * absent. The generic-state converters take the whole status object as dynamic. They first ask
 * IsCancelled whether the job ended by user abort, and only then look up its Status in the table.
 * The tables are built during type initialization and exposed only as read-only views, so callers
 * need no setup or call order.
 */
using Metrics;
using PrinterService;
using System;
using System.Collections.Generic;

namespace PrinterDriverFDM
{
    /// <summary>
    /// Stateless holder of the lookup tables and their converters; as a static class it has no
    /// instances and keeps no per-call state.
    /// </summary>
    public static class StateConverter
    {
        /// <summary>
        /// Display string for each single-extruder state. Most entries give the state's own
        /// identifier text through nameof, so renaming an enum member changes the string sent out.
        /// SETUP_REQUIRED is reported as "ERROR" and the never-set state as "UNKNOWN", so no value
        /// in this table carries either of those two names.
        /// </summary>
        public static readonly IReadOnlyDictionary<FDMStatusTypes.PrinterStates, string> PrinterStates = new Dictionary<FDMStatusTypes.PrinterStates, string>
        {
            { FDMStatusTypes.PrinterStates.PRINTING, nameof(FDMStatusTypes.PrinterStates.PRINTING) },
            { FDMStatusTypes.PrinterStates.PAUSED, nameof(FDMStatusTypes.PrinterStates.PAUSED) },
            { FDMStatusTypes.PrinterStates.REBOOTING, nameof(FDMStatusTypes.PrinterStates.REBOOTING) },
            { FDMStatusTypes.PrinterStates.OUT_OF_MATERIAL, nameof(FDMStatusTypes.PrinterStates.OUT_OF_MATERIAL) },
            { FDMStatusTypes.PrinterStates.AUTO_CHANGEOVER, nameof(FDMStatusTypes.PrinterStates.AUTO_CHANGEOVER) },
            { FDMStatusTypes.PrinterStates.MAINTENANCE, nameof(FDMStatusTypes.PrinterStates.MAINTENANCE) },
            { FDMStatusTypes.PrinterStates.CALIBRATING, nameof(FDMStatusTypes.PrinterStates.CALIBRATING) },
            { FDMStatusTypes.PrinterStates.READY, nameof(FDMStatusTypes.PrinterStates.READY) },
            { FDMStatusTypes.PrinterStates.COOL_DOWN, nameof(FDMStatusTypes.PrinterStates.COOL_DOWN) },
            { FDMStatusTypes.PrinterStates.PENDING_START, nameof(FDMStatusTypes.PrinterStates.PENDING_START) },
            { FDMStatusTypes.PrinterStates.WAITING_FOR_PART, nameof(FDMStatusTypes.PrinterStates.WAITING_FOR_PART) },
            { FDMStatusTypes.PrinterStates.PART_DONE, nameof(FDMStatusTypes.PrinterStates.PART_DONE) },
            { FDMStatusTypes.PrinterStates.UNKNOWN, nameof(FDMStatusTypes.PrinterStates.UNKNOWN) },
            { FDMStatusTypes.PrinterStates.___THIS_PRINTER_STATUS_HAS_NEVER_BEEN_SET_BEFORE_DO_NOT_USE____, nameof(FDMStatusTypes.PrinterStates.UNKNOWN) },

            // SL-872: Front-end would like the following state to be transparent (not unknown)
            { FDMStatusTypes.PrinterStates.ERROR, nameof(FDMStatusTypes.PrinterStates.ERROR) },
            { FDMStatusTypes.PrinterStates.SETUP_REQUIRED, nameof(FDMStatusTypes.PrinterStates.ERROR) },

            { FDMStatusTypes.PrinterStates.UPGRADE, nameof(FDMStatusTypes.PrinterStates.UPGRADE) },

            // Used by the station drivers, deprecated for the printer driver
            { FDMStatusTypes.PrinterStates.DISCONNECTED, nameof(FDMStatusTypes.PrinterStates.DISCONNECTED) },
        };

        /// <summary>
        /// Maps each state to the shared state set, and several states share a target:
        /// REBOOTING, AUTO_CHANGEOVER, MAINTENANCE and UPGRADE become Maintenance, CALIBRATING becomes
        /// Printing, and COOL_DOWN and PART_DONE become Cooldown. ERROR, SETUP_REQUIRED and the
        /// never-set state map to Unknown.
        /// </summary>
        public static readonly IReadOnlyDictionary<FDMStatusTypes.PrinterStates, GenericPrinterState> PrinterStatesToGenericPrinterStates = new Dictionary<FDMStatusTypes.PrinterStates, GenericPrinterState>
        {
            { FDMStatusTypes.PrinterStates.PRINTING, GenericPrinterState.Printing },
            { FDMStatusTypes.PrinterStates.PAUSED, GenericPrinterState.Paused },
            { FDMStatusTypes.PrinterStates.REBOOTING, GenericPrinterState.Maintenance },
            { FDMStatusTypes.PrinterStates.OUT_OF_MATERIAL, GenericPrinterState.OutOfMaterial },
            { FDMStatusTypes.PrinterStates.AUTO_CHANGEOVER, GenericPrinterState.Maintenance },
            { FDMStatusTypes.PrinterStates.MAINTENANCE, GenericPrinterState.Maintenance },
            { FDMStatusTypes.PrinterStates.CALIBRATING, GenericPrinterState.Printing },
            { FDMStatusTypes.PrinterStates.READY, GenericPrinterState.Idle },
            { FDMStatusTypes.PrinterStates.COOL_DOWN, GenericPrinterState.Cooldown },
            { FDMStatusTypes.PrinterStates.PENDING_START, GenericPrinterState.PendingStart },
            { FDMStatusTypes.PrinterStates.WAITING_FOR_PART, GenericPrinterState.Idle },
            { FDMStatusTypes.PrinterStates.PART_DONE, GenericPrinterState.Cooldown },
            { FDMStatusTypes.PrinterStates.UNKNOWN, GenericPrinterState.Unknown },

            { FDMStatusTypes.PrinterStates.___THIS_PRINTER_STATUS_HAS_NEVER_BEEN_SET_BEFORE_DO_NOT_USE____, GenericPrinterState.Unknown },

            { FDMStatusTypes.PrinterStates.ERROR, GenericPrinterState.Unknown },
            { FDMStatusTypes.PrinterStates.SETUP_REQUIRED, GenericPrinterState.Unknown },

            { FDMStatusTypes.PrinterStates.UPGRADE, GenericPrinterState.Maintenance },

            // Used by the station drivers, deprecated for the printer driver
            { FDMStatusTypes.PrinterStates.DISCONNECTED, GenericPrinterState.Disconnected },
        };

        /// <summary>
        /// Returns the table string, or falls back to the never-set entry, which itself yields
        /// "UNKNOWN". For example, a PrinterStates value cast from an integer that has no table
        /// entry comes back as "UNKNOWN".
        /// </summary>
        public static string Convert(FDMStatusTypes.PrinterStates printerState)
        {
            // ContainsKey guards the indexer, which would throw KeyNotFoundException for a missing
            // key.
            if (!PrinterStates.ContainsKey(printerState))
                return PrinterStates[FDMStatusTypes.PrinterStates.___THIS_PRINTER_STATUS_HAS_NEVER_BEEN_SET_BEFORE_DO_NOT_USE____];

            return PrinterStates[printerState];
        }

        /// <summary>
        /// printerState must expose Status and CurrentJob members at runtime; nothing is checked at
        /// compile time, so a missing member fails only when the call runs. Example: Status READY
        /// with CurrentJob null makes IsCancelled return false, and the lookup then gives Idle.
        /// </summary>
        public static GenericPrinterState ConvertToGenericStatus(dynamic printerState)
        {
            // The abort check runs before the table lookup, so an ERROR or PART_DONE status caused
            // by a user abort reports Cancelled rather than Unknown or Cooldown.
            if (IsCancelled(printerState))
                return GenericPrinterState.Cancelled;

            // Because printerState is dynamic, ContainsKey and the indexer are bound at runtime; a
            // Status that is not a PrinterStates value throws a binder exception instead of
            // falling through to Unknown.
            return PrinterStatesToGenericPrinterStates.ContainsKey(printerState.Status)
                ? PrinterStatesToGenericPrinterStates[printerState.Status]
                : GenericPrinterState.Unknown;
        }

        /// <summary>
        /// Display strings for the multi-extruder states. Unlike the single-extruder table, every
        /// entry maps to its own identifier text, including ERROR and BAD_STATUS.
        /// </summary>
        public static readonly IReadOnlyDictionary<FDMStatusTypes.MultiExtruderPrinterStates, string> MultiExtruderPrinterStates = new Dictionary<FDMStatusTypes.MultiExtruderPrinterStates, string>
        {
            { FDMStatusTypes.MultiExtruderPrinterStates.PRINTING, nameof(FDMStatusTypes.MultiExtruderPrinterStates.PRINTING) },
            { FDMStatusTypes.MultiExtruderPrinterStates.PAUSED, nameof(FDMStatusTypes.MultiExtruderPrinterStates.PAUSED) },
            { FDMStatusTypes.MultiExtruderPrinterStates.OUT_OF_MATERIAL, nameof(FDMStatusTypes.MultiExtruderPrinterStates.OUT_OF_MATERIAL) },
            { FDMStatusTypes.MultiExtruderPrinterStates.MAINTENANCE, nameof(FDMStatusTypes.MultiExtruderPrinterStates.MAINTENANCE) },
            { FDMStatusTypes.MultiExtruderPrinterStates.CALIBRATING, nameof(FDMStatusTypes.MultiExtruderPrinterStates.CALIBRATING) },
            { FDMStatusTypes.MultiExtruderPrinterStates.READY, nameof(FDMStatusTypes.MultiExtruderPrinterStates.READY) },
            { FDMStatusTypes.MultiExtruderPrinterStates.COOL_DOWN, nameof(FDMStatusTypes.MultiExtruderPrinterStates.COOL_DOWN) },
            { FDMStatusTypes.MultiExtruderPrinterStates.PENDING_START, nameof(FDMStatusTypes.MultiExtruderPrinterStates.PENDING_START) },
            { FDMStatusTypes.MultiExtruderPrinterStates.WAITING_FOR_PART, nameof(FDMStatusTypes.MultiExtruderPrinterStates.WAITING_FOR_PART) },
            { FDMStatusTypes.MultiExtruderPrinterStates.WAITING_FOR_MATERIAL_TO_DRY, nameof(FDMStatusTypes.MultiExtruderPrinterStates.WAITING_FOR_MATERIAL_TO_DRY) },
            { FDMStatusTypes.MultiExtruderPrinterStates.PART_DONE, nameof(FDMStatusTypes.MultiExtruderPrinterStates.PART_DONE) },
            { FDMStatusTypes.MultiExtruderPrinterStates.UNKNOWN, nameof(FDMStatusTypes.MultiExtruderPrinterStates.UNKNOWN) },
            { FDMStatusTypes.MultiExtruderPrinterStates.ERROR, nameof(FDMStatusTypes.MultiExtruderPrinterStates.ERROR) },
            { FDMStatusTypes.MultiExtruderPrinterStates.UPGRADE, nameof(FDMStatusTypes.MultiExtruderPrinterStates.UPGRADE) },

            // Used by the station drivers, deprecated for the printer driver
            { FDMStatusTypes.MultiExtruderPrinterStates.DISCONNECTED, nameof(FDMStatusTypes.MultiExtruderPrinterStates.DISCONNECTED) },
            { FDMStatusTypes.MultiExtruderPrinterStates.BAD_STATUS, nameof(FDMStatusTypes.MultiExtruderPrinterStates.BAD_STATUS) }
        };

        /// <summary>
        /// UNKNOWN maps to Unknown, as in the single-extruder table, and BAD_STATUS maps to
        /// BadStatus.
        /// </summary>
        public static readonly IReadOnlyDictionary<FDMStatusTypes.MultiExtruderPrinterStates, GenericPrinterState> MultiExtruderPrinterStatesToGenericPrinterStates = new Dictionary<FDMStatusTypes.MultiExtruderPrinterStates, GenericPrinterState>
        {
            { FDMStatusTypes.MultiExtruderPrinterStates.PRINTING, GenericPrinterState.Printing },
            { FDMStatusTypes.MultiExtruderPrinterStates.PAUSED, GenericPrinterState.Paused },
            { FDMStatusTypes.MultiExtruderPrinterStates.OUT_OF_MATERIAL, GenericPrinterState.OutOfMaterial },
            { FDMStatusTypes.MultiExtruderPrinterStates.MAINTENANCE, GenericPrinterState.Maintenance },
            { FDMStatusTypes.MultiExtruderPrinterStates.CALIBRATING, GenericPrinterState.Printing },
            { FDMStatusTypes.MultiExtruderPrinterStates.READY, GenericPrinterState.Idle },
            { FDMStatusTypes.MultiExtruderPrinterStates.COOL_DOWN, GenericPrinterState.Cooldown },
            { FDMStatusTypes.MultiExtruderPrinterStates.PENDING_START, GenericPrinterState.PendingStart },
            { FDMStatusTypes.MultiExtruderPrinterStates.WAITING_FOR_PART, GenericPrinterState.Idle },
            { FDMStatusTypes.MultiExtruderPrinterStates.WAITING_FOR_MATERIAL_TO_DRY, GenericPrinterState.Idle },
            { FDMStatusTypes.MultiExtruderPrinterStates.PART_DONE, GenericPrinterState.Cooldown },
            { FDMStatusTypes.MultiExtruderPrinterStates.UNKNOWN, GenericPrinterState.Unknown },
            { FDMStatusTypes.MultiExtruderPrinterStates.ERROR, GenericPrinterState.Unknown },
            { FDMStatusTypes.MultiExtruderPrinterStates.UPGRADE, GenericPrinterState.Maintenance },

            // Used by the station drivers, deprecated for the printer driver
            { FDMStatusTypes.MultiExtruderPrinterStates.DISCONNECTED, GenericPrinterState.Disconnected },
            { FDMStatusTypes.MultiExtruderPrinterStates.BAD_STATUS, GenericPrinterState.BadStatus }
        };

        /// <summary>
        /// Same lookup-with-fallback as Convert, but the fallback is the UNKNOWN entry itself, so
        /// an unlisted value yields "UNKNOWN".
        /// </summary>
        public static string ConvertMulti(FDMStatusTypes.MultiExtruderPrinterStates printerState)
        {
            if (!MultiExtruderPrinterStates.ContainsKey(printerState))
                return MultiExtruderPrinterStates[FDMStatusTypes.MultiExtruderPrinterStates.UNKNOWN];

            return MultiExtruderPrinterStates[printerState];
        }

        /// <summary>
        /// Multi-extruder counterpart of ConvertToGenericStatus, sharing IsCancelled with it.
        /// IsCancelled uses the multi-extruder comparison only when the object's exact type is
        /// MultiExtruderPrinterStatusItem. Example: Status WAITING_FOR_MATERIAL_TO_DRY with no
        /// current job gives Idle.
        /// </summary>
        public static GenericPrinterState MultiExtruderConvertToGenericStatus(dynamic printerState)
        {
            if (IsCancelled(printerState))
                return GenericPrinterState.Cancelled;

            // Bound at runtime like the single-extruder version: the Status must be a
            // MultiExtruderPrinterStates value, or the lookup throws instead of returning Unknown.
            return MultiExtruderPrinterStatesToGenericPrinterStates.ContainsKey(printerState.Status)
                ? MultiExtruderPrinterStatesToGenericPrinterStates[printerState.Status]
                : GenericPrinterState.Unknown;
        }

        /// <summary>
        /// Health result for a single-extruder state. Every state listed in the display table also
        /// has an entry in HealthCheckResultStates, so the Unhealthy fallback covers only values
        /// outside that list.
        /// </summary>
        public static HealthCheckResult ConvertToHealthCheckResult(FDMStatusTypes.PrinterStates printerState)
        {
            // The fallback result is created on each call that misses. Its message differs from
            // the table's "Unknown printer state", so the two cases can be told apart.
            if (!HealthCheckResultStates.ContainsKey(printerState))
                return HealthCheckResult.Unhealthy("Printer is not in a valid state");
            // Listed states return their stored entry; for example, PAUSED gives the Healthy
            // result with message "Paused".
            return HealthCheckResultStates[printerState];
        }

        /// <summary>
        /// Health result for each single-extruder state, with messages worded for display. Six
        /// states are Unhealthy: MAINTENANCE, ERROR, SETUP_REQUIRED, OUT_OF_MATERIAL, UNKNOWN and
        /// the never-set state. Every other entry is Healthy, including REBOOTING and DISCONNECTED.
        /// The stored results are created once at type initialization, not per call.
        /// </summary>
        public static readonly IReadOnlyDictionary<FDMStatusTypes.PrinterStates, HealthCheckResult> HealthCheckResultStates = new Dictionary<FDMStatusTypes.PrinterStates, HealthCheckResult>
        {
            { FDMStatusTypes.PrinterStates.PRINTING, HealthCheckResult.Healthy("Printing") },
            { FDMStatusTypes.PrinterStates.REBOOTING, HealthCheckResult.Healthy("Rebooting") },
            { FDMStatusTypes.PrinterStates.PENDING_START, HealthCheckResult.Healthy("Pending start") },
            { FDMStatusTypes.PrinterStates.COOL_DOWN, HealthCheckResult.Healthy("Cooling down") },
            { FDMStatusTypes.PrinterStates.CALIBRATING, HealthCheckResult.Healthy("Calibrating") },
            { FDMStatusTypes.PrinterStates.MAINTENANCE, HealthCheckResult.Unhealthy("Maintenance required") },
            { FDMStatusTypes.PrinterStates.ERROR, HealthCheckResult.Unhealthy("Printer is in error") },
            { FDMStatusTypes.PrinterStates.READY, HealthCheckResult.Healthy("Idle") },
            { FDMStatusTypes.PrinterStates.SETUP_REQUIRED, HealthCheckResult.Unhealthy("Setup required") },

            { FDMStatusTypes.PrinterStates.DISCONNECTED, HealthCheckResult.Healthy("Disconnected") },

            { FDMStatusTypes.PrinterStates.OUT_OF_MATERIAL, HealthCheckResult.Unhealthy("Out of material") },
            { FDMStatusTypes.PrinterStates.PART_DONE, HealthCheckResult.Healthy("Part done") },
            { FDMStatusTypes.PrinterStates.PAUSED, HealthCheckResult.Healthy("Paused") },
            { FDMStatusTypes.PrinterStates.UPGRADE, HealthCheckResult.Healthy("Firmware is being upgraded") },
            { FDMStatusTypes.PrinterStates.WAITING_FOR_PART, HealthCheckResult.Healthy("Waiting for part") },

            // SL-1139 - A new green-color printer status has been added for SL.
            { FDMStatusTypes.PrinterStates.AUTO_CHANGEOVER, HealthCheckResult.Healthy("Automatic changeover from one canister to another") },

            { FDMStatusTypes.PrinterStates.___THIS_PRINTER_STATUS_HAS_NEVER_BEEN_SET_BEFORE_DO_NOT_USE____, HealthCheckResult.Unhealthy("Unknown printer state") },
            { FDMStatusTypes.PrinterStates.UNKNOWN, HealthCheckResult.Unhealthy("Unknown printer state") }
        };

        /// <summary>
        /// Health results for multi-extruder states. There are no entries for
        /// WAITING_FOR_MATERIAL_TO_DRY or BAD_STATUS, although both appear in the multi-extruder
        /// display and generic tables. Indexing this dictionary directly with either of them throws
        /// KeyNotFoundException, so a lookup needs ContainsKey or TryGetValue first.
        /// </summary>
        public static readonly IReadOnlyDictionary<FDMStatusTypes.MultiExtruderPrinterStates, HealthCheckResult> MultiExtruderHealthCheckResultStates = new Dictionary<FDMStatusTypes.MultiExtruderPrinterStates, HealthCheckResult>
        {
            { FDMStatusTypes.MultiExtruderPrinterStates.PRINTING, HealthCheckResult.Healthy("Printing") },
            { FDMStatusTypes.MultiExtruderPrinterStates.PENDING_START, HealthCheckResult.Healthy("Pending start") },
            { FDMStatusTypes.MultiExtruderPrinterStates.COOL_DOWN, HealthCheckResult.Healthy("Cooling down") },
            { FDMStatusTypes.MultiExtruderPrinterStates.CALIBRATING, HealthCheckResult.Healthy("Calibrating") },
            { FDMStatusTypes.MultiExtruderPrinterStates.MAINTENANCE, HealthCheckResult.Unhealthy("Maintenance required") },
            { FDMStatusTypes.MultiExtruderPrinterStates.ERROR, HealthCheckResult.Unhealthy("Printer is in error") },
            { FDMStatusTypes.MultiExtruderPrinterStates.READY, HealthCheckResult.Healthy("Idle") },

            { FDMStatusTypes.MultiExtruderPrinterStates.DISCONNECTED, HealthCheckResult.Healthy("Disconnected") },

            { FDMStatusTypes.MultiExtruderPrinterStates.OUT_OF_MATERIAL, HealthCheckResult.Unhealthy("Out of material") },
            { FDMStatusTypes.MultiExtruderPrinterStates.PART_DONE, HealthCheckResult.Healthy("Part done") },
            { FDMStatusTypes.MultiExtruderPrinterStates.PAUSED, HealthCheckResult.Healthy("Paused") },
            { FDMStatusTypes.MultiExtruderPrinterStates.UPGRADE, HealthCheckResult.Healthy("Firmware is being upgraded") },
            { FDMStatusTypes.MultiExtruderPrinterStates.WAITING_FOR_PART, HealthCheckResult.Healthy("Waiting for part") },

            { FDMStatusTypes.MultiExtruderPrinterStates.UNKNOWN, HealthCheckResult.Unhealthy("Unknown printer state") }
        };


        /// <summary>
        /// Returns true only when there is a current job, the status is ERROR or PART_DONE, and the
        /// job's CompletionStatus equals "user abort" ignoring case. For example, Status PART_DONE
        /// with CompletionStatus "User Abort" gives true. The same status with "completed" or a
        /// null CompletionStatus gives false, because string.Compare ranks null before any string.
        /// </summary>
        private static bool IsCancelled(dynamic printerState)
        {
            // Status is read before the job check, so the object must carry a Status member even
            // when it has no current job.
            var status = printerState.Status;
            // With no job there is nothing to have been aborted. Returning here also keeps
            // CurrentJob.CompletionStatus from being read on a null job.
            if (printerState.CurrentJob == null)
                return false;

            // This is an exact type comparison, not an is-check, so a subclass of
            // MultiExtruderPrinterStatusItem falls through to the single-extruder comparison
            // below. Two branches are needed because status is compared against a different enum
            // in each.
            if (printerState.GetType() == typeof(FDMStatusTypes.MultiExtruderStatusFile.MultiExtruderPrinterStatusItem))
                return (status == FDMStatusTypes.MultiExtruderPrinterStates.ERROR || status == FDMStatusTypes.MultiExtruderPrinterStates.PART_DONE)
                    && string.Compare(printerState.CurrentJob.CompletionStatus, "user abort", StringComparison.InvariantCultureIgnoreCase) == 0;

            // Any object that is not exactly the multi-extruder item is treated as
            // single-extruder, so its Status is expected to be a PrinterStates value. The &&
            // short-circuits, so CompletionStatus is read only when the status is ERROR or
            // PART_DONE.
            return (status == FDMStatusTypes.PrinterStates.ERROR || status == FDMStatusTypes.PrinterStates.PART_DONE)
                && string.Compare(printerState.CurrentJob.CompletionStatus, "user abort", StringComparison.InvariantCultureIgnoreCase) == 0;
        }
    }
}
