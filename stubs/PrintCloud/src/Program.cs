// Stands in for the print cloud (the GraphQL service behind the Origin routes and the ORIGIN driver): the program that serves it.
using System;
using System.IO;
using System.Threading;

namespace PrintCloud
{
    /// <summary>
    /// PrintCloud [--port N] [--state FILE] [--storage FOLDER]: serves until Ctrl+C. The port
    /// defaults to 6744, the state file to none (empty, not saved), the storage folder to
    /// PrintCloud/storage under the user's local application data.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var port = 6744;
            string stateFile = null;
            var storage = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "PrintCloud", "storage");
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port":
                        port = int.Parse(args[i + 1]);
                        break;
                    case "--state":
                        stateFile = Path.GetFullPath(args[i + 1]);
                        break;
                    case "--storage":
                        storage = Path.GetFullPath(args[i + 1]);
                        break;
                    default:
                        Console.Error.WriteLine("Usage: PrintCloud [--port N] [--state FILE] [--storage FOLDER]");
                        return 2;
                }
            }

            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };

            using (var server = new PrintCloudServer(port, stateFile, storage))
            {
                server.Start();
                Console.WriteLine($"Print cloud at http://localhost:{port}/graphql (storage {storage}). Ctrl+C stops it.");
                stop.WaitOne();
            }

            return 0;
        }
    }
}
