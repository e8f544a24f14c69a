// Stands in for a PBF printer (the device behind the PBF driver's REST API v1, v2 and v3): the program that serves it.
using System;
using System.IO;
using System.Threading;

namespace PBFPrinter
{
    /// <summary>
    /// PBFPrinter [--port N] [--folder DIR] [--api-version V] [--print-seconds S]: serves on
    /// http://127.0.0.1:N/ until Ctrl+C. The port defaults to 8080, the folder (state file
    /// printer.json, received jobs, logs) to PBFPrinter under the user's local application data.
    /// --api-version sets the version the profile reports; --print-seconds how long a job prints.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var port = 8080;
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "PBFPrinter");
            string apiVersion = null;
            int? printSeconds = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port":
                        port = int.Parse(args[i + 1]);
                        break;
                    case "--folder":
                        folder = Path.GetFullPath(args[i + 1]);
                        break;
                    case "--api-version":
                        apiVersion = args[i + 1];
                        break;
                    case "--print-seconds":
                        printSeconds = int.Parse(args[i + 1]);
                        break;
                    default:
                        Console.Error.WriteLine("Usage: PBFPrinter [--port N] [--folder DIR] [--api-version V] [--print-seconds S]");
                        return 2;
                }
            }
            if (args.Length % 2 != 0)
            {
                Console.Error.WriteLine("Usage: PBFPrinter [--port N] [--folder DIR] [--api-version V] [--print-seconds S]");
                return 2;
            }

            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };

            var state = new PrinterState(folder, apiVersion, printSeconds);
            using (var server = new PBFPrinterServer(port, state))
            {
                server.Start();
                Console.WriteLine($"PBF printer (API {state.ApiVersion}) at http://127.0.0.1:{port}/ (folder {folder}). Ctrl+C stops it.");
                stop.WaitOne();
            }

            return 0;
        }
    }
}
