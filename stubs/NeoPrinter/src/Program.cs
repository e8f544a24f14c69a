// Stands in for a Neo SLA printer (the machine behind the SLA driver): the program that serves its REST API.
using System;
using System.Threading;

namespace NeoPrinter
{
    /// <summary>
    /// NeoPrinter --state FILE [--port N]: serves http://127.0.0.1:{port}/NeoRestApi/V1/ until
    /// Ctrl+C. The port defaults to 80, the port the SLA driver reaches a printer's address on.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var port = 80;
            string stateFile = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port":
                        port = int.Parse(args[i + 1]);
                        break;
                    case "--state":
                        stateFile = args[i + 1];
                        break;
                    default:
                        stateFile = null;
                        i = args.Length;
                        break;
                }
            }
            if (stateFile == null)
            {
                Console.Error.WriteLine("Usage: NeoPrinter --state FILE [--port N]");
                return 2;
            }

            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };

            using (var server = new NeoPrinterServer(port, NeoPrinterState.Load(stateFile)))
            {
                server.Start();
                Console.WriteLine($"Neo printer at http://127.0.0.1:{port}/NeoRestApi/V1/. Ctrl+C stops it.");
                stop.WaitOne();
            }
            return 0;
        }
    }
}
