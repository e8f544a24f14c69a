// Stand-in for an FDM printer's comm server: the 64-byte-frame TCP protocol, one request per connection.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace FDMPrinter
{
    /// <summary>
    /// Every text travels as one 64-byte UTF-8 frame padded with zeros; file bodies travel raw.
    /// GetFile: "GetFile", name, "NA" -> "SendFile", "NA"; "OK" -> size; "OK" -> body; "Transferred: N".
    /// Upload: "CheckFile", base name, length -> "OK", destination; "SendFile", user, job, base name,
    /// "SendFile", destination -> "OK"; size -> "OK"; body -> "Transferred: N", then "OK" or
    /// "Failed" for a command.tcl.
    /// </summary>
    public class CommServer
    {
        public const int Port = 53742;
        private const int FrameSize = 64;

        private readonly Printer _printer;
        private readonly TcpListener _listener;
        private Thread _acceptThread;

        public CommServer(Printer printer, IPAddress address)
        {
            _printer = printer;
            _listener = new TcpListener(address, Port);
        }

        public void Start()
        {
            _listener.Start();
            _acceptThread = new Thread(AcceptLoop) { IsBackground = true };
            _acceptThread.Start();
        }

        public void Stop()
        {
            _listener.Stop();
            _acceptThread?.Join();
        }

        private void AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = _listener.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            {
                try
                {
                    var request = ReadFrame(stream);
                    if (request == "GetFile")
                    {
                        SendFile(stream);
                    }
                    else if (request == "CheckFile")
                    {
                        ReceiveFile(stream);
                    }
                    else
                    {
                        WriteFrame(stream, "Unknown request");
                    }
                }
                catch (IOException e)
                {
                    Console.Error.WriteLine("Connection ended: " + e.Message);
                }
            }
        }

        private void SendFile(NetworkStream stream)
        {
            var name = ReadFrame(stream);
            ReadFrame(stream); // destination, always "NA"
            var body = _printer.GetFile(name);
            if (body == null)
            {
                WriteFrame(stream, name.EndsWith(".sjr", StringComparison.OrdinalIgnoreCase) ? "JobReportExpired" : "FileNotFound");
                return;
            }

            WriteFrame(stream, "SendFile");
            WriteFrame(stream, "NA");
            if (ReadFrame(stream) != "OK") return;
            WriteFrame(stream, body.Length.ToString());
            if (ReadFrame(stream) != "OK") return;
            stream.Write(body, 0, body.Length);
            Console.WriteLine($"Sent {name} ({ReadFrame(stream)})");
        }

        private void ReceiveFile(NetworkStream stream)
        {
            var baseName = ReadFrame(stream);
            ReadFrame(stream); // length
            var destination = _printer.NextDestination(baseName);
            WriteFrame(stream, "OK");
            WriteFrame(stream, destination);

            if (ReadFrame(stream) != "SendFile") return;
            var user = ReadFrame(stream);
            var job = ReadFrame(stream);
            ReadFrame(stream); // base name again
            if (ReadFrame(stream) != "SendFile") return;
            ReadFrame(stream); // destination
            WriteFrame(stream, "OK");
            var size = int.Parse(ReadFrame(stream));
            WriteFrame(stream, "OK");
            var body = ReadExactly(stream, size);
            WriteFrame(stream, "Transferred: " + body.Length);

            if (baseName == "command.tcl")
            {
                var done = _printer.RunCommand(Encoding.UTF8.GetString(body), user);
                WriteFrame(stream, done ? "OK" : "Failed");
            }
            else
            {
                _printer.Receive(baseName, destination, user, job, body);
            }
        }

        private static string ReadFrame(Stream stream)
        {
            var frame = ReadExactly(stream, FrameSize);
            if (frame.Length < FrameSize)
            {
                throw new IOException("connection closed");
            }
            var text = Encoding.UTF8.GetString(frame);
            var end = text.IndexOf('\0');
            return end < 0 ? text : text.Substring(0, end);
        }

        private static void WriteFrame(Stream stream, string text)
        {
            var frame = new byte[FrameSize];
            var bytes = Encoding.UTF8.GetBytes(text);
            Array.Copy(bytes, frame, Math.Min(bytes.Length, FrameSize - 1));
            stream.Write(frame, 0, FrameSize);
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            var buffer = new byte[count];
            var read = 0;
            while (read < count)
            {
                var n = stream.Read(buffer, read, count - read);
                if (n == 0) break;
                read += n;
            }
            if (read < count)
            {
                Array.Resize(ref buffer, read);
            }
            return buffer;
        }
    }
}
