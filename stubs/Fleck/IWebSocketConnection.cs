// Stand-in for Fleck (WebSocket server library, not served by a registry): one client connection.
using System;
using System.Threading.Tasks;

namespace Fleck
{
    public interface IWebSocketConnection
    {
        Action OnOpen { get; set; }
        Action OnClose { get; set; }
        Action<Exception> OnError { get; set; }
        Action<byte[]> OnPing { get; set; }
        IWebSocketConnectionInfo ConnectionInfo { get; }
        Task Send(string message);
        Task SendPong(byte[] message);
        void Close();
    }

    public interface IWebSocketConnectionInfo
    {
        Guid Id { get; }
    }
}
