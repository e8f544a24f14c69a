using System.Threading;
using AlveRiaClient;
using NetMQ;
using PrinterService.Protobuf;
using PrinterService.Serializers;
using PrinterServiceAPI;

namespace PrinterServiceServerConsole.Tests
{
    /// <summary>
    /// A 058 client speaking the printer service's frames: request id, message type, protobuf body.
    /// </summary>
    public class PrinterServiceClient : Client<ZeroMqClient<MessageBody, MessageBody>, MessageBody, MessageBody>
    {
        public PrinterServiceClient(ZmqTransportConfig config)
            : base(new ZeroMqClient<MessageBody, MessageBody>(config, new Frames(), new Frames()))
        {
            PrinterServiceProtobufSerializer.Initialize();
        }

        public MessageBody Request(MessageType type, object message) =>
            TimedRequestAndResponse(new MessageBody { MessageType = type, Message = message }, out _, 60);

        public T Request<T>(MessageType type, object message)
        {
            var reply = Request(type, message);
            if (reply.Message is ErrorResponse error)
            {
                throw new Xunit.Sdk.XunitException($"{type} failed: {error.error_message}");
            }
            return (T)reply.Message;
        }

        private class Frames : MessageSerializer<MessageBody>, MessageDeserializer<MessageBody>
        {
            public NetMQMessage ToNetMqMessage(Message<MessageBody> message)
            {
                var frames = new NetMQMessage();
                frames.Append(message.RequestId);
                frames.Append(PrinterServiceProtobufSerializer.SerializeMessageType(message.Body.MessageType));
                frames.Append(PrinterServiceProtobufSerializer.SerializeMessage(message.Body.Message));
                return frames;
            }

            public Message<MessageBody> FromNetMqMessage(NetMQMessage frames)
            {
                var type = PrinterServiceProtobufSerializer.DeserializeMessageType(frames[1].ToByteArray());
                var body = new MessageBody { MessageType = type, Message = PrinterServiceProtobufSerializer.DeserializeMessage(type, frames[2].ToByteArray()) };
                return new ClientMessage<MessageBody>(frames[0].ConvertToString(), body, (CancellationToken?)null);
            }
        }
    }
}
