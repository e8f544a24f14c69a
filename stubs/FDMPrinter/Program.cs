// Stand-in for an FDM printer's comm server: serves its status and files and takes uploads and commands on 127.0.0.1:53742.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;

namespace FDMPrinter
{
    public static class Program
    {
        /// <summary>
        /// FDMPrinter.exe [--model lffs|tarpon1|...] [--status Idle|Building|Upgrade|...] [--dir data folder] [--address 127.0.0.1]
        /// </summary>
        public static int Main(string[] args)
        {
            var model = "lffs";
            var status = "Idle";
            var dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            var address = IPAddress.Loopback;
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--model": model = args[i + 1]; break;
                    case "--status": status = args[i + 1]; break;
                    case "--dir": dir = args[i + 1]; break;
                    case "--address": address = IPAddress.Parse(args[i + 1]); break;
                    default:
                        Console.Error.WriteLine("usage: FDMPrinter.exe [--model lffs|tarpon1] [--status Idle|Building|Upgrade] [--dir folder] [--address ip]");
                        return 1;
                }
            }

            // Each address answers as a printer of its own serial number.
            var serial = "SN" + string.Join("", address.GetAddressBytes().Select(b => b.ToString("D3")));
            var server = new CommServer(new Printer(model, status, dir, serial), address);
            server.Start();
            Console.WriteLine($"FDM printer ({model}, {status}) listening on {address}:{CommServer.Port}, files in {dir}");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
