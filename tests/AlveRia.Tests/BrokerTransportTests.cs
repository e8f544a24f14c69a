/*
 * Runs the ZeroMQ broker transport end to end over loopback TCP. Clients are dealer sockets with a
 * chosen identity on the broker's client port, workers connect on its worker port, and a
 * subscriber listens on its event port. StartBroker, ConnectClient, SendEcho and Read build and
 * parse the client-side frames: request id, serialized message type, then the serialized Text
 * body. The tests cover three cases: a request routed through a real worker, a restarted worker
 * talking to a raw router socket that plays the broker, and a silent hand-built worker that the
 * broker must report. Each test stops what it started in finally, so a failed assertion still
 * shuts the sockets down.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Threading;
using AlveRia.Transports;
using NetMQ;
using NetMQ.Sockets;
using Xunit;

namespace AlveRia.Tests
{
    public class BrokerTransportTests
    {
        /// <summary>
        /// Limit handed to every blocking receive in these tests.
        /// </summary>
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

        /// <summary>
        /// Sets the serializer's type map before the broker exists. The lambda ignores the message
        /// type, so every type gets the same requestTimeoutMs. The broker is already started when
        /// returned, and the caller must stop it.
        /// </summary>
        private static ZeromqBrokerTransport<EchoMessageType, EchoEventType> StartBroker(Config.ZmqTransportConfig config, int requestTimeoutMs, int heartbeatTimeoutMs)
        {
            EchoSerializer.Initialize();
            var broker = new ZeromqBrokerTransport<EchoMessageType, EchoEventType>(config, new EchoSessionBinding(),
                new EchoValidator(), new EchoErrorBuilder(), type => requestTimeoutMs, heartbeatTimeoutMs);
            broker.Start();
            return broker;
        }

        private static DealerSocket ConnectClient(Config.ZmqTransportConfig config, string id)
        {
            var client = new DealerSocket();
            // The broker reports this UTF-8 identity as the client in published events, as the
            // first test checks with "client-b".
            client.Options.Identity = Encoding.UTF8.GetBytes(id);
            client.Connect($"tcp://127.0.0.1:{config.Port}");
            return client;
        }

        private static void SendEcho(DealerSocket client, string requestId, string text)
        {
            // The dealer adds no delimiter, so once the router prepends the identity the broker
            // sees identity, request id, type, body. A null text gives a Text with no field, which
            // EchoValidator rejects.
            var request = new NetMQMessage();
            request.Append(requestId);
            request.Append(EchoSerializer.SerializeMessageType(EchoMessageType.ECHO_REQ));
            request.Append(EchoSerializer.SerializeMessage(new Text { text = text }));
            client.SendMultipartMessage(request);
        }

        /// <summary>
        /// typeFrame is the index of the type frame and the body is the next frame; client replies
        /// put the request id at 0, so callers pass 1.
        /// </summary>
        private static (EchoMessageType, string) Read(NetMQMessage reply, int typeFrame)
        {
            var type = EchoSerializer.DeserializeMessageType(reply[typeFrame].ToByteArray());
            return (type, ((Text)EchoSerializer.DeserializeMessage(type, reply[typeFrame + 1].ToByteArray())).text);
        }

        [Fact]
        public void HandsClientRequestToRegisteredWorkerAndReturnsItsReply()
        {
            var config = Ports.Localhost();
            var broker = StartBroker(config, 5000, 5000);
            var service = new EchoService();
            var events = new EchoEventBinding(service);
            var worker = new ZeromqWorkerTransport<EchoMessageType, EchoEventType, EchoService>(Guid.NewGuid(), config,
                new EchoApiBinding(service, events), events, new EchoValidator(), new EchoErrorBuilder());
            worker.Start();
            try
            {
                using (var client = ConnectClient(config, "client-b"))
                using (var subscriber = new SubscriberSocket())
                {
                    subscriber.SubscribeToAnyTopic();
                    subscriber.Connect($"tcp://127.0.0.1:{config.EventPort}");
                    // Gives the subscription time to reach the publisher, because a ZeroMQ PUB
                    // socket drops messages for subscribers it does not know yet.
                    Thread.Sleep(300);

                    SendEcho(client, "req-1", "to the worker");

                    var reply = client.ReceiveMessage(Wait);
                    // A reply starts with the request id the client chose, then the type and the
                    // body.
                    Assert.Equal("req-1", reply[0].ConvertToString());
                    Assert.Equal((EchoMessageType.ECHO_RESP, "to the worker"), Read(reply, 1));

                    // The worker's event is published again on the broker's event socket.
                    var evt = subscriber.ReceiveMessage(Wait);
                    // Event frames start with the client identity and the request id, so a
                    // subscriber can tell which request the event belongs to.
                    Assert.Equal(new[] { "client-b", "req-1" }, new[] { evt[0].ConvertToString(), evt[1].ConvertToString() });

                    // An invalid request is answered once, with the error, and reaches no worker.
                    SendEcho(client, "req-bad", null);
                    var (type, text) = Read(client.ReceiveMessage(Wait), 1);
                    Assert.Equal(EchoMessageType.ERROR, type);
                    Assert.StartsWith("InvalidRequest:", text);
                    NetMQMessage workerEvent = null;
                    // One quiet second on the event socket shows no worker ran Echo, because Echo
                    // raises its PROGRESS event before it replies.
                    Assert.False(subscriber.TryReceiveMultipartMessage(TimeSpan.FromSeconds(1), ref workerEvent));
                }
            }
            finally
            {
                // The worker is stopped before the broker it is connected to.
                worker.Stop();
                broker.Stop();
            }
        }

        [Fact]
        public void WorkerStartedAgainSendsEachEventOnce()
        {
            var config = Ports.Localhost();
            EchoSerializer.Initialize();
            var service = new EchoService();
            var events = new EchoEventBinding(service);
            var worker = new ZeromqWorkerTransport<EchoMessageType, EchoEventType, EchoService>(Guid.NewGuid(), config,
                new EchoApiBinding(service, events), events, new EchoValidator(), new EchoErrorBuilder());
            // A plain router socket bound on the worker port plays the broker, so the test sees
            // the raw frames the worker sends.
            using (var broker = new RouterSocket())
            {
                // The worker comes back with the same identity, which its new connection takes over.
                broker.Options.RouterHandover = true;
                broker.Bind($"tcp://127.0.0.1:{config.WorkerPort}");
                // Skips every message until a registration arrives, for example identity, empty,
                // empty, "READY", process id: five frames with READY at index 3.
                NetMQMessage Ready()
                {
                    NetMQMessage ready;
                    do
                    {
                        ready = broker.ReceiveMessage(Wait);
                    }
                    while (ready.FrameCount != 5 || ready[3].ConvertToString() != "READY");
                    return ready;
                }
                // The same worker object is started, stopped and started again, and the second run
                // is the one under test.
                worker.Start();
                Ready();
                worker.Stop();
                worker.Start();
                try
                {
                    var message = Ready();
                    var request = new NetMQMessage();
                    // The worker identity frame routes the message, followed by the client id,
                    // request id, type and body that the worker expects from the broker.
                    request.Append(message[0].ToByteArray());
                    request.Append("client-r");
                    request.Append("req-1");
                    request.Append(EchoSerializer.SerializeMessageType(EchoMessageType.ECHO_REQ));
                    request.Append(EchoSerializer.SerializeMessage(new Text { text = "again" }));
                    broker.SendMultipartMessage(request);

                    // Counts every message until the worker has been quiet for one second.
                    var (replies, eventsSent) = (0, 0);
                    while (broker.TryReceiveMultipartMessage(TimeSpan.FromSeconds(1), ref message))
                    {
                        // Frame 0 is the worker identity. A message with EVENT in frame 1 counts
                        // as an event, and one with the request id in frame 2 counts as a reply.
                        eventsSent += message[1].ConvertToString() == "EVENT" ? 1 : 0;
                        replies += message[2].ConvertToString() == "req-1" ? 1 : 0;
                    }
                    // (1, 1) means the restarted worker sent exactly one reply and one event for
                    // its single request.
                    Assert.Equal((1, 1), (replies, eventsSent));
                }
                finally
                {
                    worker.Stop();
                }
            }
        }

        [Fact]
        public void WorkerThatStopsAnsweringHeartIsReportedUnresponsive()
        {
            var config = Ports.Localhost();
            // A 100 ms request timeout and a 300 ms heartbeat timeout let the broker give up on
            // the worker quickly.
            var broker = StartBroker(config, 100, 300);
            var unresponsive = new ManualResetEventSlim();
            WorkerSnapshot reported = null;
            // The handler keeps the snapshot and releases the wait below. It runs on the broker's
            // thread, so the test only reads reported after the event is set.
            broker.UnresponsiveWorker += (s, snapshot) => { reported = snapshot; unresponsive.Set(); };
            var workerId = Guid.NewGuid();
            try
            {
                // A worker that registers and takes a request, then answers nothing, not even HEART.
                using (var worker = new DealerSocket())
                using (var client = ConnectClient(config, "client-u"))
                {
                    // The Guid bytes serve as the identity, and the broker reports them back as
                    // the snapshot Id.
                    worker.Options.Identity = workerId.ToByteArray();
                    worker.Connect($"tcp://127.0.0.1:{config.WorkerPort}");
                    var ready = new NetMQMessage();
                    // Two empty frames, READY and the process id: the five-frame registration
                    // shape once the router adds the identity.
                    ready.AppendEmptyFrame();
                    ready.AppendEmptyFrame();
                    ready.Append("READY");
                    ready.Append(Process.GetCurrentProcess().Id);
                    worker.SendMultipartMessage(ready);

                    SendEcho(client, "req-2", "never answered");
                    // The forwarded request has the client identity at index 0 and the request id
                    // at index 1.
                    var forwarded = worker.ReceiveMessage(Wait);
                    Assert.Equal("req-2", forwarded[1].ConvertToString());

                    // The broker probes the worker with HEART in the last frame, and the worker
                    // never answers.
                    var heart = worker.ReceiveMessage(Wait);
                    Assert.Equal("HEART", heart.Last.ConvertToString());

                    Assert.True(unresponsive.Wait(Wait));
                    Assert.Equal(workerId, reported.Id);
                    // Besides reporting the worker, the broker answers the request it still had
                    // pending, tagged with the client's request id and a FailedRequest error.
                    var error = client.ReceiveMessage(Wait);
                    Assert.Equal("req-2", error[0].ConvertToString());
                    var (type, text) = Read(error, 1);
                    Assert.Equal(EchoMessageType.ERROR, type);
                    Assert.StartsWith("FailedRequest:", text);
                }
            }
            finally
            {
                broker.Stop();
            }
        }
    }
}
