/*
 * Raised by RegistryProvider when a requested key path does not exist. The protected serialization
 * constructor goes with [Serializable] so that instances can be serialized and restored.
 */
using System;
using System.Runtime.Serialization;

namespace Common.Shared.Registry
{
    [Serializable]
    public class RegistryKeyNotFoundException : Exception
    {
        public RegistryKeyNotFoundException(string message) : base(message)
        {
        }

        public RegistryKeyNotFoundException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public RegistryKeyNotFoundException()
        {
        }

        protected RegistryKeyNotFoundException(SerializationInfo serializationInfo, StreamingContext streamingContext) : base(serializationInfo, streamingContext)
        {
        }
    }
}
