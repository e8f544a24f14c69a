/*
 * Builds an ExceptionDataLogger around an NLog logger and passes it a one-entry dictionary that
 * maps "IpAddress" to the given printer address.
 */
using NLog;
using PrinterService.PSUtil;
using System.Collections.Generic;

namespace PrinterDriverPBF
{
    public class PBFLogger : ExceptionDataLogger
    {
        public PBFLogger(Logger core, string ipAddress)
            : base(core, new Dictionary<string, string> { { "IpAddress", ipAddress } })
        {
        }
    }
}
