// Stand-in for Fleck (WebSocket server library, not served by a registry): the RFC 6455
// handshake and framing of one client connection (text, ping/pong and close frames).
using System;
using System.IO;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace Fleck
{
    internal class WebSocketConnection : IWebSocketConnection, IWebSocketConnectionInfo
    {
        private const string HandshakeGuid = "258EAFA5-E914-47DA-95CA-C5AB0DC85B11";
        private const byte OpText = 0x1, OpClose = 0x8, OpPing = 0x9, OpPong = 0xA;

        private readonly TcpClient client;
        private readonly NetworkStream stream;
        private readonly object writeLock = new object();
        private bool open;
        private bool closed;

        public WebSocketConnection(TcpClient client)
        {
            this.client = client;
            stream = client.GetStream();
            Id = Guid.NewGuid();
            OnOpen = () => { };
            OnClose = () => { };
            OnError = ex => { };
            OnPing = payload => SendPong(payload);
        }

        public Action OnOpen { get; set; }
        public Action OnClose { get; set; }
        public Action<Exception> OnError { get; set; }
        public Action<byte[]> OnPing { get; set; }
        public IWebSocketConnectionInfo ConnectionInfo => this;
        public Guid Id { get; }

        /// <summary>
        /// Sending finishes before the task is returned, so the task is already complete; Fleck's
        /// Send writes asynchronously and completes its task later.
        /// </summary>
        public Task Send(string message) => SendFrame(OpText, Encoding.UTF8.GetBytes(message));

        public Task SendPong(byte[] message) => SendFrame(OpPong, message ?? new byte[0]);

        public void Close()
        {
            lock (writeLock)
            {
                if (closed)
                {
                    return;
                }
                closed = true;
            }
            if (open)
            {
                try
                {
                    // The close frame carries no status code, whereas Fleck's Close sends normal
                    // closure (1000) in its payload.
                    WriteFrame(OpClose, new byte[0]);
                }
                catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException)
                {
                    // the client has already gone
                }
            }
            client.Close();
            if (open)
            {
                open = false;
                OnClose();
            }
        }

        internal void Run()
        {
            try
            {
                if (!Handshake())
                {
                    client.Close();
                    return;
                }
                open = true;
                OnOpen();
                while (!closed)
                {
                    byte[] header = ReadExactly(2);
                    int opCode = header[0] & 0x0F;
                    bool masked = (header[1] & 0x80) != 0;
                    long length = header[1] & 0x7F;
                    if (length == 126)
                    {
                        byte[] ext = ReadExactly(2);
                        length = (ext[0] << 8) | ext[1];
                    }
                    else if (length == 127)
                    {
                        byte[] ext = ReadExactly(8);
                        length = 0;
                        foreach (byte b in ext)
                        {
                            length = (length << 8) | b;
                        }
                    }
                    byte[] mask = masked ? ReadExactly(4) : null;
                    byte[] payload = ReadExactly(checked((int)length));
                    for (int i = 0; masked && i < payload.Length; i++)
                    {
                        payload[i] ^= mask[i % 4];
                    }

                    // This stub reads text, binary, pong and continuation frames and then drops
                    // them, because it has no OnMessage, OnBinary or OnPong handler; Fleck raises
                    // those for incoming data.
                    if (opCode == OpClose)
                    {
                        Close();
                    }
                    else if (opCode == OpPing)
                    {
                        OnPing(payload);
                    }
                }
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException || ex is EndOfStreamException)
            {
                FleckLog.Log(LogLevel.Debug, "Connection " + Id + " ended", ex);
                Close();
            }
            catch (Exception ex)
            {
                FleckLog.Log(LogLevel.Error, "Connection " + Id + " failed", ex);
                OnError(ex);
            }
        }

        /// <summary>
        /// Any request with a Sec-WebSocket-Key is accepted, whatever its path, version or
        /// subprotocol, whereas Fleck checks the request before it upgrades.
        /// </summary>
        private bool Handshake()
        {
            var request = new StringBuilder();
            while (!request.ToString().EndsWith("\r\n\r\n", StringComparison.Ordinal))
            {
                int b = stream.ReadByte();
                if (b < 0)
                {
                    return false;
                }
                request.Append((char)b);
            }

            string key = null;
            foreach (string line in request.ToString().Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                int colon = line.IndexOf(':');
                if (colon > 0 && line.Substring(0, colon).Trim().Equals("Sec-WebSocket-Key", StringComparison.OrdinalIgnoreCase))
                {
                    key = line.Substring(colon + 1).Trim();
                }
            }
            if (key == null)
            {
                FleckLog.Log(LogLevel.Warn, "Request without Sec-WebSocket-Key refused");
                return false;
            }

            string accept;
            using (var sha1 = SHA1.Create())
            {
                accept = Convert.ToBase64String(sha1.ComputeHash(Encoding.ASCII.GetBytes(key + HandshakeGuid)));
            }
            byte[] response = Encoding.ASCII.GetBytes(
                "HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Accept: " + accept + "\r\n\r\n");
            stream.Write(response, 0, response.Length);
            return true;
        }

        private Task SendFrame(byte opCode, byte[] payload)
        {
            try
            {
                if (open && !closed)
                {
                    WriteFrame(opCode, payload);
                }
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException)
            {
                FleckLog.Log(LogLevel.Warn, "Sending to " + Id + " failed", ex);
                OnError(ex);
            }
            return Task.FromResult(0);
        }

        private void WriteFrame(byte opCode, byte[] payload)
        {
            var frame = new MemoryStream();
            frame.WriteByte((byte)(0x80 | opCode));
            if (payload.Length < 126)
            {
                frame.WriteByte((byte)payload.Length);
            }
            else if (payload.Length <= ushort.MaxValue)
            {
                frame.WriteByte(126);
                frame.WriteByte((byte)(payload.Length >> 8));
                frame.WriteByte((byte)payload.Length);
            }
            else
            {
                frame.WriteByte(127);
                for (int shift = 56; shift >= 0; shift -= 8)
                {
                    frame.WriteByte((byte)((long)payload.Length >> shift));
                }
            }
            frame.Write(payload, 0, payload.Length);
            lock (writeLock)
            {
                stream.Write(frame.GetBuffer(), 0, (int)frame.Length);
            }
        }

        private byte[] ReadExactly(int count)
        {
            var buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n == 0)
                {
                    throw new EndOfStreamException();
                }
                read += n;
            }
            return buffer;
        }
    }
}
