/*
 * Tests EchoClient against a standalone ZeromqTransport on free local ports. The cases are two
 * concurrent requests on one client, two clients in one process, a request with no server behind
 * it, and reading the transport settings a service published for a product. Every test terminates
 * its clients and stops the server in finally.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading.Tasks;
using AlveRia.Config;
using AlveRia.Tests;
using AlveRia.Transports;
using Xunit;

namespace AlveRiaClient.Tests
{
    public class ClientTests
    {
        [Fact]
        public async Task RequestsToLocalServerGetTheirOwnRepliesAndEvents()
        {
            EchoSerializer.Initialize();
            var config = Ports.Localhost();
            var service = new EchoService();
            var events = new EchoEventBinding(service);
            var server = new ZeromqTransport<EchoMessageType, EchoEventType, EchoService>(config,
                new EchoApiBinding(service, events), events, new EchoValidator(), new EchoErrorBuilder());
            server.Start();
            // The client only gets the host and the client and event ports from the server's
            // config.
            var client = new EchoClient(new ZmqTransportConfig("tcp", "127.0.0.1", config.Port, config.EventPort, null, null, null));
            try
            {
                client.Connect();
                var slowEvents = new ConcurrentQueue<string>();
                // The slow request is answered after the fast one: each caller still gets its own reply.
                var slow = Task.Run(() => client.Echo("sleep 800", e => slowEvents.Enqueue(e.Text), 10));
                var fast = Task.Run(() => client.Echo("fast", null, 10));

                Assert.Equal("fast", await fast);
                // The slow request is still pending after the fast reply arrives, so replies are
                // matched to requests by id rather than by order.
                Assert.False(slow.IsCompleted);
                Assert.Equal("sleep 800", await slow);
                // Only the slow request's own event reaches its callback; the fast request passes
                // no callback.
                Assert.Equal(new[] { "working on sleep 800" }, slowEvents.ToArray());
            }
            finally
            {
                client.Terminate();
                server.Stop();
            }
        }

        [Fact]
        public void TwoClientsInOneProcessGetTheirOwnReplies()
        {
            EchoSerializer.Initialize();
            var config = Ports.Localhost();
            var service = new EchoService();
            var events = new EchoEventBinding(service);
            var server = new ZeromqTransport<EchoMessageType, EchoEventType, EchoService>(config,
                new EchoApiBinding(service, events), events, new EchoValidator(), new EchoErrorBuilder());
            server.Start();
            // Declared null so finally terminates only the clients that were actually built.
            EchoClient first = null, second = null;
            try
            {
                first = new EchoClient(new ZmqTransportConfig("tcp", "127.0.0.1", config.Port, config.EventPort, null, null, null));
                second = new EchoClient(new ZmqTransportConfig("tcp", "127.0.0.1", config.Port, config.EventPort, null, null, null));
                first.Connect();
                second.Connect();
                Assert.Equal("one", first.Echo("one", null, 10));
                Assert.Equal("two", second.Echo("two", null, 10));
            }
            finally
            {
                first?.Terminate();
                second?.Terminate();
                server.Stop();
            }
        }

        [Fact]
        public void TimedRequestWithoutReplyTimesOut()
        {
            // Nothing listens on these ports, so the request is never answered.
            var config = Ports.Localhost();
            var client = new EchoClient(new ZmqTransportConfig("tcp", "127.0.0.1", config.Port, config.EventPort, null, null, null));
            try
            {
                client.Connect();
                // With no reply within the limit, Echo throws MessageFailureException with a
                // message starting "Message timed out".
                var error = Assert.Throws<MessageFailureException>(() => client.Echo("anyone?", null, 1));
                Assert.StartsWith("Message timed out", error.Message);
            }
            finally
            {
                client.Terminate();
            }
        }

        /// <summary>
        /// Constructing it for a product publishes that product's transport settings, which
        /// UserConfig reads back in the test below.
        /// </summary>
        private class PublishedConfig : DynamicServiceConfig<DefaultServiceConfig>
        {
            public PublishedConfig(string product) : base(new DefaultServiceConfig(), product)
            {
            }
        }

        [Fact]
        public void UserConfigReadsThePortsAServicePublished()
        {
            // The GUID keeps this product name, and the files under it, separate from any other
            // run.
            var product = "AlveRiaClientTest" + Guid.NewGuid().ToString("N");
            var published = new PublishedConfig(product);
            try
            {
                // The host comes from the config passed in, while the ports come from the
                // published settings.
                var read = ZmqTransportConfig.UserConfig(new ZmqTransportConfig("tcp", "localhost", 1, null), product, "client-1", true);
                Assert.Equal(published.ZmqTransport.Port, read.Port);
                Assert.Equal(published.ZmqTransport.EventPort, read.EventPort);
                Assert.Equal("localhost", read.Host);
            }
            finally
            {
                published.TransportConfigFile.StopSharing();
            }
            // Once the service stops sharing, the file is gone and a client finds no settings.
            Assert.Throws<ZmqTransportConfigException>(() => ZmqTransportConfig.UserConfig(null, product, "client-1", true));
            // Removes the product's user-local directory so the run leaves nothing behind.
            Directory.Delete(AlveRia.Util.Util.GetUserLocalPath(product), true);
        }
    }
}
