/*
 * Turns a typed Message into a NetMQ multipart message for sending.
 */
using NetMQ;
using System;

namespace AlveRiaClient
{
    public interface MessageSerializer<T> where T : IFormattable
    {
        NetMQMessage ToNetMqMessage(Message<T> message);
    }
}
