/*
 * Keeps a URL supplied at construction in a read-only property.
 */
using NLog;
using PrinterDriverORIGIN.Services;
using PrinterService;
using LogManager = NLog.LogManager;
using Timer = PrinterService.PSUtil.Timer;

namespace PrinterDriverORIGIN
{
    public class PrinterDiscovery
    {
        /// <summary>
        /// Set once by the constructor; there is no setter.
        /// </summary>
        public string Url {get;}

        public PrinterDiscovery(string url)
        {
            this.Url = url;
        }

        public void Start() {
           return; 
        }
    }
}
