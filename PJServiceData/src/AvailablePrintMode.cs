/*
 * Bundles which print modes and materials are usable: print modes allowed for a tray, print mode
 * ids the printer supports, and material and support names that are not allowed. The parameterless
 * constructor gives all four properties empty lists, so none of them starts out null.
 */
using System.Collections.Generic;

namespace PJService.Data
{
    public class AvailablePrintMode
    {
        public AvailablePrintMode() : this(new List<PrintMode>(), new List<int>(), new List<string>(), new List<string>()){}

        public AvailablePrintMode(IEnumerable<PrintMode> trayAvailablePMs, IEnumerable<int> printerAvailablePMIds, IEnumerable<string> illegalMaterials, IEnumerable<string> illegalSupportMaterials)
        {
            TrayAvailablePrintModes = trayAvailablePMs;
            PrinterAvailablePrintModesIds = printerAvailablePMIds;
            IllegalMaterials = illegalMaterials;
            IllegalSupportMaterials = illegalSupportMaterials;
        }

        public IEnumerable<PrintMode> TrayAvailablePrintModes { get; set; }
        public IEnumerable<int> PrinterAvailablePrintModesIds { get; set; }

        public IEnumerable<string> IllegalMaterials { get; set; }
        public IEnumerable<string> IllegalSupportMaterials { get; set; }
    }
}
