using System;
using System.Collections.Generic;
using System.IO;
using AlveRia.Exceptions;
using AlveRia.Util;
using NetMQ;
using NLog;
using ProtoBuf;
using ProtoBuf.Meta;

namespace AlveRia.Serializers
{
    /// <summary>
    /// Protobuf-net serializer
    /// </summary>
    public class ProtobufSerializer<TMessageType, TEventType>
        where TMessageType : struct, IConvertible where TEventType : struct, IConvertible
    {
        protected static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Maps each message type to the CLR type used to deserialize its payload. It stays null
        /// until a subclass assigns it, and DeserializeMessage refuses to run before that.
        /// </summary>
        protected static Dictionary<TMessageType, Type> MessageTypeMapper { get; set; }

        protected ProtobufSerializer()
        {
        }

        /// <summary>
        /// Deserialize protobuf message
        /// </summary>
        public static object DeserializeMessage(TMessageType type, byte[] message)
        {
            // The mapper and key checks come before the enum check, so a missing mapping is
            // reported as a RequestDeserializationException rather than an ArgumentException.
            if (MessageTypeMapper == null)
            {
                string errMsg = "Message type mapper not initialized";
                Logger.Error(errMsg);
                throw new RequestDeserializationException(errMsg);
            }

            if (!MessageTypeMapper.ContainsKey(type))
            {
                string errMsg = "Message type mapper missing message type key " + type;
                Logger.Error(errMsg);
                throw new RequestDeserializationException(errMsg);
            }

            if (!typeof(TMessageType).IsEnum)
            {
                throw new ArgumentException("TMessageType must be an enum type");
            }

            // Only ProtoException is translated into RequestDeserializationException. Other
            // exceptions from the stream or the model pass through unchanged.
            try
            {
                using (var netStream = new MemoryStream(message))
                {
                    Type msgType = MessageTypeMapper[type];
                    return Deserialize(netStream, msgType);
                }
            }
            catch (ProtoException ex)
            {
                Logger.Error(ex, "Invalid protobuf message");
                throw new RequestDeserializationException("Invalid protobuf message");
            }
        }

        /// <summary>
        /// Wrapper for direct deserialization of object
        /// </summary>
        static object Deserialize(System.IO.Stream source, Type type)
        {
            // Passing null as the target makes protobuf-net create a fresh instance of the mapped
            // type rather than merging into an existing one.
            return RuntimeTypeModel.Default.Deserialize(source, null, type);
        }

        /// <summary>
        /// Serialize protobuf message
        /// </summary>
        public static byte[] SerializeMessage(object protobufMessage)
        {
            byte[] protobufByteArray;

            using (var netStream = new MemoryStream())
            {
                // The dynamic cast binds the generic Serialize<T> to the runtime type of the
                // message, so the object's real contract is written rather than that of object.
                Serializer.Serialize(netStream, (dynamic)protobufMessage);
                protobufByteArray = netStream.ToArray();
            }

            return protobufByteArray;
        }

        /// <summary>
        /// Serialize event type
        /// NOTE: Cannot be performed in Serializes concrete class due to Enum cast constraint
        /// </summary>
        public static byte[] SerializeEventType(TEventType evtType)
        {
            if (!typeof(TEventType).IsEnum)
            {
                throw new ArgumentException("TEventType must be an enum type");
            }

            // Boxing to object and then unboxing to int requires the enum's underlying type to be
            // int. Any other underlying type throws InvalidCastException. The result is four bytes
            // in machine byte order.
            return BitConverter.GetBytes((int)(object)evtType);
        }

        /// <summary>
        /// Serialize message type
        /// NOTE: Cannot be performed in serializes concrete class due to Enum cast constraint
        /// </summary>
        public static byte[] SerializeMessageType(TMessageType msgType)
        {
            if (!typeof(TMessageType).IsEnum)
            {
                throw new ArgumentException("TMessageType must be an enum type");
            }

            return BitConverter.GetBytes((int)(object)msgType);
        }

        /// <summary>
        /// Deserialize message type
        /// NOTE: Cannot be performed in serializes concrete class due to Enum cast constraint
        /// </summary>
        public static TMessageType DeserializeMessageType(byte[] bytes)
        {
            // Only the first byte is read, so this round-trips with SerializeMessageType only for
            // values 0 through 255 on a little-endian machine. For example, 300 serializes to 2C
            // 01 00 00 and reads back as 44.
            return (TMessageType)Enum.ToObject(typeof(TMessageType), bytes[0]);
        }

        /// <summary>
        /// Deserialize event type
        /// NOTE: Cannot be performed in serializes concrete class due to Enum cast constraint
        /// </summary>
        public static TEventType DeserializeEventType(byte[] bytes)
        {
            // Same single-byte decoding as DeserializeMessageType, so values above 255 do not
            // survive the round trip.
            return (TEventType)Enum.ToObject(typeof(TEventType), bytes[0]);
        }
    }
}
