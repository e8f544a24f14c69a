using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using NLog.Filters;

namespace PrinterService.LoggerFilters
{
    /// <summary>
    /// Treats an interface as equal to any type assignable to it, so a list of interfaces can match
    /// concrete exception types.
    /// </summary>
    public class TypeComparer : IEqualityComparer<Type>
    {
        public bool Equals(Type x, Type y)
        {
            if (ReferenceEquals(x, y))
            {
                return true;
            }
            if (x == null || y == null)
            {
                return false;
            }
            return x.FullName == y.FullName || x.IsInterface && x.IsAssignableFrom(y);
        }

        public int GetHashCode(Type obj)
        {
            // Interface types compare equal to their implementations, so all hashes must match.
            return 0;
        }
    }

    public class IgnoredExceptionsFilter : ILogEventFilter
    {
        /// <summary>
        /// Type.GetType with a bare name only finds the types in mscorlib or the calling assembly.
        /// An unresolved entry is null and never matches.
        /// </summary>
        private static readonly Type[] IgnoredExceptions = new[]
        {
            Type.GetType("PrinterService.Exceptions.IUserException"),
            Type.GetType("System.Threading.Tasks.TaskCanceledException"),
            Type.GetType("System.NotImplementedException"),
            Type.GetType("System.TimeoutException")
        };

        private static bool ShouldFilterException(Exception exception)
        {
            // Walks the InnerException chain, so a wrapped exception of an ignored type is also
            // filtered.
            while (exception != null)
            {
                if (IgnoredExceptions.Contains(exception.GetType(), new TypeComparer()))
                {
                    //These exceptions are defined already, so we don't want to see them in logs. Return that we should filter it
                    return true;
                }
                exception = exception.InnerException;
            }

            return false;
        }

        private static Exception CreateException(LogEventInfo logEvent)
        {
            if (logEvent == null)
            {
                return null;
            }

            if (logEvent.Exception != null)
            {
                return logEvent.Exception;
            }

            if (logEvent.Parameters == null || !logEvent.Parameters.Any())
            {
                return null;
            }


            // When no exception is attached, only the first format parameter is checked for an
            // exception.
            return logEvent.Parameters.FirstOrDefault() as Exception;
        }

        public bool Match(LogEventInfo logEvent)
        {
            return ShouldFilterException(CreateException(logEvent));
        }
    }

    public sealed class SocketExceptionFilter : ILogEventFilter
    {
        // This is way better than hard coding strings into the config files.
        private static readonly int[] IgnoredConnectionErrors = new[]
        {
            SocketErrorCodes.WSAETIMEDOUT, // Connection timed out
			SocketErrorCodes.WSAECONNREFUSED, // Connection refused
			SocketErrorCodes.WSAEADDRNOTAVAIL, // The requested address is not valid in its context - i.e. Printer went offline, but has a IP of 0.0.0.0
			SocketErrorCodes.WSAEHOSTUNREACH, // No route to host
			SocketErrorCodes.WSAENETUNREACH, // ICMP network unreachable
			SocketErrorCodes.WSAECONNRESET // Connection Reset by peer
		};

        /// <summary>
        /// Only the first SocketException found decides the result. Matching its error code filters
        /// the event, and any other code keeps it.
        /// </summary>
        private static bool ShouldFilterException(Exception exception)
        {
            while (exception != null)
            {
                // Filter socket exception only when all inner exceptions are socket exception
                if (exception is AggregateException aggregateException)
                {
                    // An aggregate is filtered only when every inner exception is filterable. Its
                    // own InnerException is not followed.
                    return aggregateException.InnerExceptions.All(ShouldFilterException);
                }

                if (exception is System.Net.Sockets.SocketException socketException)
                {
                    return IgnoredConnectionErrors.Contains(socketException.ErrorCode);
                }



                exception = exception.InnerException;
            }

            return false;
        }

        private static Exception CreateException(LogEventInfo logEvent)
        {
            if (logEvent == null)
            {
                return null;
            }

            if (logEvent.Exception != null)
            {
                return logEvent.Exception;
            }

            if (logEvent.Parameters == null || !logEvent.Parameters.Any())
            {
                return null;
            }

            return logEvent.Parameters.FirstOrDefault() as Exception;
        }

        public bool Match(LogEventInfo logEvent)
        {
            return ShouldFilterException(CreateException(logEvent));
        }
    }
}
