// Stand-in for the reporting (usage metrics) server: serves its upload and watermark API on localhost.
using System;
using System.IO;
using System.Threading;

namespace ReportingServer
{
    /// <summary>
    /// Reads --port and --storage pairs, starts a Server on localhost and blocks forever so
    /// requests keep being served.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// ReportingServer.exe [--port 5080] [--storage folder]
        /// </summary>
        public static int Main(string[] args)
        {
            var port = 5080;
            var storage = Path.Combine(Environment.CurrentDirectory, "reporting");
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--storage": storage = args[i + 1]; break;
                    default:
                        Console.Error.WriteLine("usage: ReportingServer.exe [--port 5080] [--storage folder]");
                        return 1;
                }
            }

            new Server(port, storage).Start();
            Console.WriteLine($"Reporting server on http://localhost:{port}/, uploads kept in {storage}");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
