/*
 * Pairs a protobuf message type with a dynamically typed payload, and both string forms print only
 * the type.
 */
using PrinterService.Protobuf;
using System;

namespace PrinterServiceAPI
{
    public class MessageBody : IFormattable
    {
        public MessageType MessageType { get; set; }

        public dynamic Message { get; set; }

        /// <summary>
        /// Ignores the format and provider, so it gives the same text as ToString().
        /// </summary>
        public string ToString(string format, IFormatProvider formatProvider)
        {
            return MessageType.ToString();
        }
        public override string ToString()
        {
            return MessageType.ToString();
        }
    }
}
