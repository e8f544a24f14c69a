/*
 * Exception that carries a rendered log message to Raygun when a log event holds no exception of
 * its own.
 */
using System;

namespace NLog.RaygunReporter
{
    public class RaygunException : Exception
    {
        public RaygunException(string message) : base(message)
        {
            
        }

        public RaygunException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
