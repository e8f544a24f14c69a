using System;

namespace AlveRia.ServiceMetrics
{
    /// <summary>
    /// Disposing the handle from Start, or calling End or Exception, marks a request as finished.
    /// </summary>
    public interface IRequestMetric
    {
        /// <summary>
        /// Start needs to be called when a new request is being processed.
        /// Once End is called the request will be recorded as completed.
        /// </summary>
        IDisposable Start();

        /// <summary>
        /// End to be called when a request has completed processing.
        /// </summary>
        void End();

        /// <summary>
        /// Exception is called when a request has completed processing, 
        /// but a request processed with an error.
        /// Prefer this method over End, as it will specifically call end
        /// when the request is successful.
        /// </summary>
        void Exception(Exception e);
    }
}
