/*
 * Turns a received NetMQ multipart message into a typed Message.
 */
using NetMQ;
using System;

namespace AlveRiaClient
{
    public interface MessageDeserializer<T> where T : IFormattable
    {
        Message<T> FromNetMqMessage(NetMQMessage netMqMessage);
    }
}
