/*
 * Builds an ExceptionDataLogger whose extra data holds the job manager's IP address under the
 * PjJmIpAddress key.
 */
namespace PrinterDriverPJ
{
    using System.Collections.Generic;
    using NLog;
    using PrinterService.PSUtil;

    class PjLogger : ExceptionDataLogger
    {
        public PjLogger(Logger core, string ipAddress) 
            : base(core, new Dictionary<string, string>
              {
                  { "PjJmIpAddress", ipAddress }
              })
        {
        }
    }
}
