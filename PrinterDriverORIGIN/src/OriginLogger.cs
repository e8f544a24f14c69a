/*
 * Wraps an NLog logger in the shared exception-data logger, starting it with an empty dictionary.
 */
using NLog;
using PrinterService.PSUtil;
using System.Collections.Generic;

namespace PrinterDriverORIGIN
{
    internal class OriginLogger : ExceptionDataLogger
    {
        public OriginLogger(NLog.Logger core) : base(core, new Dictionary<string, string>())
        {
        }
    }
}
