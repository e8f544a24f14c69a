/*
 * Translates the job manager's printer status enum into the service's GenericPrinterState through
 * a fixed table of 16 entries. It also returns the enum member name as text.
 */
using System.Collections.Generic;
using PrinterService;

namespace PrinterDriverPJ
{
    /// <summary>
    /// Stateless, because the table is built once and only read.
    /// </summary>
    public static class StateConverter
    {
        /// <summary>
        /// Several printer states deliberately collapse into one generic state. For example,
        /// loading, idle and production-on-hold all map to Idle, and maintenance maps to Paused,
        /// not Maintenance. Statuses missing from this table become Unknown.
        /// </summary>
        private static readonly IReadOnlyDictionary<PrinterServiceProxy.SvcPrinter.ePrinterStatus, GenericPrinterState> PrinterStatesToGenericPrinterStates =
            new Dictionary<PrinterServiceProxy.SvcPrinter.ePrinterStatus, GenericPrinterState>
            {
                [PrinterServiceProxy.SvcPrinter.ePrinterStatus.Printing] = GenericPrinterState.Printing,
                [PrinterServiceProxy.SvcPrinter.ePrinterStatus.STATUS_UNLOADING_BUILD_MODULE] = GenericPrinterState.Unloading,
                [PrinterServiceProxy.SvcPrinter.ePrinterStatus.STATUS_PRODUCTION_ON_HOLD] = GenericPrinterState.Idle,
                [PrinterServiceProxy.SvcPrinter.ePrinterStatus.STATUS_IDLE] = GenericPrinterState.Idle,
                [PrinterServiceProxy.SvcPrinter.ePrinterStatus.STATUS_LOADING_BUILD_MODULE] = GenericPrinterState.Idle,
                [PrinterServiceProxy.SvcPrinter.ePrinterStatus.STATUS_CLEANING_BUILD_MODULE] = GenericPrinterState.Unloading,
                [PrinterServiceProxy.SvcPrinter.ePrinterStatus.STATUS_DOOR_OPENED] = GenericPrinterState.Unloading,
                [PrinterServiceProxy.SvcPrinter.ePrinterStatus.STATUS_VACUUMING] = GenericPrinterState.Waste1,
                [PrinterServiceProxy.SvcPrinter.ePrinterStatus.STATUS_EJECTING] = GenericPrinterState.Waste1,
                [PrinterServiceProxy.SvcPrinter.ePrinterStatus.STATUS_PREPARING_FOR_MAINTENANCE] = GenericPrinterState.Maintenance,
                [PrinterServiceProxy.SvcPrinter.ePrinterStatus.STATUS_MAINTENANCE] = GenericPrinterState.Paused,
                [PrinterServiceProxy.SvcPrinter.ePrinterStatus.STATUS_OPERATOR_INTERVENTION_REQUIRED] = GenericPrinterState.Error,
                [PrinterServiceProxy.SvcPrinter.ePrinterStatus.STATUS_ERROR_RECOVERY] = GenericPrinterState.ErrorRecovery,
                [PrinterServiceProxy.SvcPrinter.ePrinterStatus.STATUS_FILLING_MATERIAL] = GenericPrinterState.Paused,
                [PrinterServiceProxy.SvcPrinter.ePrinterStatus.STATUS_EJECTING_MATERIAL] = GenericPrinterState.Removing_Material,
                [PrinterServiceProxy.SvcPrinter.ePrinterStatus.Paused] = GenericPrinterState.Paused
            };

        public static string ConvertToString(PrinterServiceProxy.SvcPrinter.ePrinterStatus printerState)
        {
            // Enum.GetName returns the declared member name, such as "STATUS_IDLE" for
            // STATUS_IDLE, or null for a value that no member declares.
            return System.Enum.GetName(typeof(PrinterServiceProxy.SvcPrinter.ePrinterStatus), printerState);
        }

        /// <summary>
        /// Traced through the table: STATUS_DOOR_OPENED and STATUS_CLEANING_BUILD_MODULE give
        /// Unloading, STATUS_VACUUMING and STATUS_EJECTING give Waste1, STATUS_FILLING_MATERIAL
        /// gives Paused, STATUS_OPERATOR_INTERVENTION_REQUIRED gives Error, and
        /// STATUS_PREPARING_FOR_MAINTENANCE gives Maintenance.
        /// </summary>
        public static GenericPrinterState Convert(PrinterServiceProxy.SvcPrinter.ePrinterStatus printerState)
        {
            // The explicit lookup keeps any new printer status from throwing; it falls back to
            // Unknown instead.
            if (!PrinterStatesToGenericPrinterStates.ContainsKey(printerState))
            {
                // This also covers numeric values cast to the enum that no member names, since
                // only table keys pass the check.
                return GenericPrinterState.Unknown;
            }

            // The key is known to be present here, so the indexer cannot throw
            // KeyNotFoundException.
            return PrinterStatesToGenericPrinterStates[printerState];
        }
    }
}
