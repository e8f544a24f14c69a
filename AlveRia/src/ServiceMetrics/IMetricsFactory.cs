using Metrics;
using System;

namespace AlveRia.ServiceMetrics
{
    /// <summary>
    /// Builds request metrics keyed by message type inside a Metrics.NET context.
    /// </summary>
    public interface IMetricsFactory<TMessageType> where TMessageType : struct, IConvertible
    {
        /// <summary>
        /// Generates a metric object for a single API call.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="messageType"></param>
        /// <returns>IRequestMetric</returns>
        IRequestMetric CreateMetric(MetricsContext context, TMessageType messageType);

        /// <summary>
        /// Used to generate metrics that aren't exposed via the ApiBindingAttribute
        /// messages.  These types of metrics (messages that occur but clients 
        /// don't send messages that result in the creation of one of these)
        /// must be created.  
        /// </summary>
        /// <param name="contex"></param>
        /// <returns>IRequestMetric</returns>
        IRequestMetric CreateGlobalMetric(MetricsContext contex);
    }
}
