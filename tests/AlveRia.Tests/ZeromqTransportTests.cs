/*
 * Tests the standalone ZeroMQ transport, which answers clients directly with no broker in between.
 * A dealer with a set identity sends request id, type and body frames, and a subscriber on the
 * event port receives published events. The first test checks a normal reply and its PROGRESS
 * event. The second checks the heartbeat exchange and the error returned for a request the
 * validator rejects. Both stop the transport in finally.
 */
using System;
using System.Text;
using System.Threading;
using AlveRia.Serializers;
using AlveRia.Transports;
using NetMQ;
using NetMQ.Sockets;
using Xunit;

namespace AlveRia.Tests
{
    public class ZeromqTransportTests
    {
        /// <summary>
        /// Limit handed to every blocking receive here.
        /// </summary>
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

        [Fact]
        public void AnswersRequestThroughApiBindingAndPublishesEvent()
        {
            EchoSerializer.Initialize();
            var config = Ports.Localhost();
            var service = new EchoService();
            var events = new EchoEventBinding(service);
            var transport = new ZeromqTransport<EchoMessageType, EchoEventType, EchoService>(config,
                new EchoApiBinding(service, events), events, new EchoValidator(), new EchoErrorBuilder());
            transport.Start();
            try
            {
                using (var dealer = new DealerSocket())
                using (var subscriber = new SubscriberSocket())
                {
                    dealer.Options.Identity = Encoding.UTF8.GetBytes("client-1");
                    dealer.Connect($"tcp://127.0.0.1:{config.Port}");
                    subscriber.SubscribeToAnyTopic();
                    subscriber.Connect($"tcp://127.0.0.1:{config.EventPort}");
                    // Gives the subscription time to reach the publisher, because a PUB socket
                    // drops events for subscribers it does not know yet.
                    Thread.Sleep(300);

                    var request = new NetMQMessage();
                    request.Append("req-7");
                    // Calls the base serializer's statics directly, which use the map
                    // EchoSerializer.Initialize filled.
                    request.Append(ProtobufSerializer<EchoMessageType, EchoEventType>.SerializeMessageType(EchoMessageType.ECHO_REQ));
                    request.Append(ProtobufSerializer<EchoMessageType, EchoEventType>.SerializeMessage(new Text { text = "hello" }));
                    dealer.SendMultipartMessage(request);

                    var reply = dealer.ReceiveMessage(Wait);
                    // A reply repeats the request id, then carries the response type and body.
                    Assert.Equal("req-7", reply[0].ConvertToString());
                    Assert.Equal(EchoMessageType.ECHO_RESP, EchoSerializer.DeserializeMessageType(reply[1].ToByteArray()));
                    Assert.Equal("hello", ((Text)EchoSerializer.DeserializeMessage(EchoMessageType.ECHO_RESP, reply[2].ToByteArray())).text);

                    // Event frames are client identity, request id, event type and body.
                    var evt = subscriber.ReceiveMessage(Wait);
                    Assert.Equal("client-1", evt[0].ConvertToString());
                    Assert.Equal("req-7", evt[1].ConvertToString());
                    Assert.Equal(EchoEventType.PROGRESS, EchoSerializer.DeserializeEventType(evt[2].ToByteArray()));
                    // The body is read with ECHO_REQ because that type also maps to Text, and the
                    // event body is a Text.
                    Assert.Equal("working on hello", ((Text)EchoSerializer.DeserializeMessage(EchoMessageType.ECHO_REQ, evt[3].ToByteArray())).text);
                }
            }
            finally
            {
                transport.Stop();
            }
        }

        [Fact]
        public void AnswersHeartWithBeatAndInvalidRequestWithError()
        {
            EchoSerializer.Initialize();
            var config = Ports.Localhost();
            var service = new EchoService();
            var events = new EchoEventBinding(service);
            var transport = new ZeromqTransport<EchoMessageType, EchoEventType, EchoService>(config,
                new EchoApiBinding(service, events), events, new EchoValidator(), new EchoErrorBuilder());
            transport.Start();
            try
            {
                using (var dealer = new DealerSocket())
                {
                    dealer.Options.Identity = Encoding.UTF8.GetBytes("client-2");
                    dealer.Connect($"tcp://127.0.0.1:{config.Port}");

                    // A heartbeat is the request id, an empty frame and HEART, and the transport
                    // answers with the same frames ending in BEAT.
                    var heart = new NetMQMessage();
                    heart.Append("req-1");
                    heart.AppendEmptyFrame();
                    heart.Append("HEART");
                    dealer.SendMultipartMessage(heart);
                    var beat = dealer.ReceiveMessage(Wait);
                    Assert.Equal(new[] { "req-1", "", "BEAT" }, new[] { beat[0].ConvertToString(), beat[1].ConvertToString(), beat[2].ConvertToString() });

                    // A request without text fails the validator: the client still gets an answer.
                    var invalid = new NetMQMessage();
                    invalid.Append("req-2");
                    invalid.Append(EchoSerializer.SerializeMessageType(EchoMessageType.ECHO_REQ));
                    // An empty Text carries no text, so ECHO_REQ validation fails.
                    invalid.Append(EchoSerializer.SerializeMessage(new Text()));
                    dealer.SendMultipartMessage(invalid);
                    var error = dealer.ReceiveMessage(Wait);
                    Assert.Equal("req-2", error[0].ConvertToString());
                    Assert.Equal(EchoMessageType.ERROR, EchoSerializer.DeserializeMessageType(error[1].ToByteArray()));
                    Assert.StartsWith("InvalidRequest:", ((Text)EchoSerializer.DeserializeMessage(EchoMessageType.ERROR, error[2].ToByteArray())).text);
                }
            }
            finally
            {
                transport.Stop();
            }
        }
    }
}
