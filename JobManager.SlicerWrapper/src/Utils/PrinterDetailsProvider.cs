/*
 * Answers the printer type id, machine id and Katana-default flag by forwarding each call to the
 * factory's PrinterBridge. Nothing is cached, so every call reads the bridge property again.
 */
using System;
using JobManager.SlicerWrapper.Factories;

namespace JobManager.SlicerWrapper.Utils
{
    public class PrinterDetailsProvider : IPrinterDetailsProvider
    {
        private readonly IPrinterFactory _printerFactory;

        public PrinterDetailsProvider(IPrinterFactory printerFactory)
        {
            // The factory is required at construction, so the query methods do not check it again.
            _printerFactory = printerFactory ?? throw new ArgumentNullException(nameof(printerFactory));
        }

        public int GetPrinterTypeId()
        {
            return _printerFactory.PrinterBridge.GetPrinterTypeId();
        }

        public int GetMachineId()
        {
            return _printerFactory.PrinterBridge.GetMachineId();
        }

        public bool IsKatanaDefault()
        {
            return _printerFactory.PrinterBridge.IsKatanaDefault();
        }
    }
}
