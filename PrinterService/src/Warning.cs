/*
 * Holds a warning message with optional arguments.
 */
using System.Collections.Generic;
using System.Linq;

namespace PrinterService
{
    public class Warning
    {
        public string Message { get; set; }
        public string[] Arguments { get; set; }

		public static List<Warning> CreateWarnings(List<string> warnings)
		{
			// A null list gives null rather than an empty list. Each string becomes a Warning
			// whose Arguments stay null.
			return (warnings != null) ? warnings.Select(warning => new Warning(warning)).ToList() : null;
		 }

        public Warning() { }

        public Warning(string message)
        {
            this.Message = message;
        }

        public Warning(string message, string[] arguments)
        {
            this.Message = message;
            this.Arguments = arguments;
        }
    }
}
