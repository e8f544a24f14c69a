/*
 * Contract exposing the printer type id, the machine id and a Katana-default flag.
 */
namespace JobManager.SlicerWrapper.Utils {
    public interface IPrinterDetailsProvider {
        int GetPrinterTypeId();

        int GetMachineId();

        bool IsKatanaDefault();
    }
}
