/*
 * Read-only endpoint settings for a ZeroMQ client: transport protocol, host and three ports.
 */
namespace AlveRiaClient.Config
{
    public interface IZmqClientConfig
    {
        string TransportProtocol { get; }
        string Host { get; }
        int Port { get; }
        int EventPort { get; }
        int WorkerPort { get; }
    }
}
