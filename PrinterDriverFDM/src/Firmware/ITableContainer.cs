/*
 * Contract shared by TableContainer and DisabledTableContainer for table loading and per-printer
 * lookup.
 */
using System.Threading.Tasks;

namespace PrinterDriverFDM.Firmware
{
    public interface ITableContainer
    {
        Task Initialize();
        VersionMaintenanceTargets LookUp(PrinterFDM printer);
        bool NeedsUpdate();
    }
}
