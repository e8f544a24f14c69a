/*
 * This logger passes the client's IP address to ExceptionDataLogger as extra data under the key
 * SLAClientIpAddress.
 */
using NLog;
using PrinterService.PSUtil;
using System.Collections.Generic;

namespace PrinterDriverSLA
{
    internal class SLALogger : ExceptionDataLogger
    {
        public SLALogger(Logger core, string ipAddress)
            : base(core, new Dictionary<string, string>
            {
                { "SLAClientIpAddress", ipAddress }
            })
        {
        }
    }
}
