/*
 * Checks a message against a validator function looked up by message type, throwing
 * RequestDeserializationException if the table is unset or lacks that type.
 */
using System;
using System.Collections.Generic;

using AlveRia.Exceptions;

namespace AlveRia.Protobuf
{
    public class MessageValidator<TMessageType>
        where TMessageType : struct, IConvertible
    {
        /// <summary>
        /// Because it is static on a generic class, one table is shared by every instance and
        /// subclass using the same TMessageType.
        /// </summary>
        protected static Dictionary<TMessageType, Func<dynamic, bool>> MessageValidationMapper { get; set; }

        public bool ValidateMessage(TMessageType messageType, dynamic message)
        {
            if (MessageValidationMapper == null)
            {
                throw new RequestDeserializationException("Message validation mapper not initialized");
            }

            if (!MessageValidationMapper.ContainsKey(messageType))
            {
                throw new RequestDeserializationException($"Message validation mapper missing message type key [{messageType}]");
            }

            return MessageValidationMapper[messageType](message);
        }
    }
}
