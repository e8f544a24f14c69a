/*
 * Adapts an echo protocol to the generic ZeroMQ API client. EchoBody pairs a numeric message type
 * with text. EchoFrames converts that body to NetMQ frames and back, and the client is given three
 * instances of it. EchoClient sends one echo request with a timeout, passes any events to a
 * callback, and returns the reply's text.
 */
using System;
using System.Threading;
using AlveRia.Serializers;
using AlveRia.Tests;
using NetMQ;

namespace AlveRiaClient.Tests
{
    // What an application supplies to use the client: a formattable body, its frame serializers
    // and a facade with typed calls.
    public class EchoBody : IFormattable
    {
        public EchoBody(int type, string text)
        {
            Type = type;
            Text = text;
        }

        public int Type { get; }
        public string Text { get; }

        /// <summary>
        /// The format and provider are ignored, so a body of type 1 with text "hi" always formats
        /// as "1:hi".
        /// </summary>
        public string ToString(string format, IFormatProvider formatProvider) => Type + ":" + Text;
    }

    // Requests go out as [requestId, type, body]; replies come back the same way and events as
    // [clientId, requestId, type, body].
    public class EchoFrames : MessageSerializer<EchoBody>, MessageDeserializer<EchoBody>
    {
        public NetMQMessage ToNetMqMessage(Message<EchoBody> message)
        {
            var frames = new NetMQMessage();
            frames.Append(message.RequestId);
            // The type frame holds the four bytes of the int, in the machine's byte order.
            frames.Append(BitConverter.GetBytes(message.Body.Type));
            frames.Append(EchoSerializer.SerializeMessage(new Text { text = message.Body.Text }));
            return frames;
        }

        public Message<EchoBody> FromNetMqMessage(NetMQMessage frames)
        {
            // The last three frames are always requestId, type and body. Counting from the end
            // skips the leading clientId of an event. With 4 frames, first is 1 and the body is
            // frame 3; with 3 frames, first is 0.
            var first = frames.FrameCount - 3;
            // Only the first byte of the type frame is read, so the type is taken from that byte
            // alone.
            var type = (EchoMessageType)frames[first + 1].Buffer[0];
            // The deserializer is chosen by the type, and its result is cast to Text.
            var text = (Text)EchoSerializer.DeserializeMessage(type, frames[first + 2].ToByteArray());
            // The request id is read as a string, and the message has no cancellation token.
            return new ClientMessage<EchoBody>(frames[first].ConvertToString(), new EchoBody((int)type, text.text), (CancellationToken?)null);
        }
    }

    public class EchoClient : APIClient<ZeroMqAPIClient<EchoBody, EchoBody, EchoBody>, EchoBody, EchoBody, EchoBody>
    {
        public EchoClient(ZmqTransportConfig config)
            : base(new ZeroMqAPIClient<EchoBody, EchoBody, EchoBody>(config, new EchoFrames(), new EchoFrames(), new EchoFrames()))
        {
        }

        public string Echo(string text, Action<EchoBody> onEvent, int timeoutInSec)
        {
            // The request is always of type ECHO_REQ. The out value is discarded, and only the
            // reply body's text is returned.
            return TimedRequestAndResponse(new EchoBody((int)EchoMessageType.ECHO_REQ, text), onEvent, out _, timeoutInSec).Text;
        }
    }
}
