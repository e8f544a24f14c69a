/*
 * Exception that carries only a message about an unsupported GPU.
 */
using System;

namespace Common.Shared
{
    public class UnSupportedGPUException : Exception
    {
        public UnSupportedGPUException(string message) : base(message)
        {
        }
    }
}
