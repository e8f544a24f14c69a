/*
 * Contract for a request message that carries a typed body with its id, creation time, timeout,
 * and error, cancellation or expiry state.
 */
using System;

namespace AlveRiaClient
{
    /// <summary>
    /// The out modifier makes a message with a more derived reference-type body convertible to one
    /// with a base body type.
    /// </summary>
    public interface Message<out T> where T : IFormattable
    {
        string RequestId { get; }
        long Created { get; }
        bool IsExpired { get; }
        int? TimeoutInSec { get; }
        bool IsCancellationRequested { get; }
        bool IsError { get; }
        T Body { get; }
        bool HasData { get; }
        Exception Exception { get; }
        void Fail(Exception exception);
        void Cancelled();
        void Expire();

    }
}
