/*
 * Times asynchronous work against metric contexts grouped under the given name. There is one
 * request metric per message type beneath a HandleRequest child context, plus one global metric.
 * Each RunAsync starts the chosen metric, awaits the work, records any exception before rethrowing
 * it, and ends the metric. With no factory, or when the factory returns null for a type, the work
 * still runs but nothing is recorded.
 */
namespace AlveRia.ServiceMetrics
{
    using Metrics;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Transports;
    using System.Globalization;
    using System.Threading.Tasks;

    /// <summary>
    /// a class that provides metrics for a running service
    /// </summary>
    public class ServiceMetrics<TMessageType> where TMessageType : struct, IConvertible
    {
        private readonly IReadOnlyDictionary<TMessageType, IRequestMetric> _contexts;
        private readonly IRequestMetric _globalContext;
        internal ServiceMetrics(string name, TMessageType[] messageTypes, IMetricsFactory<TMessageType> factory)
        {
            var parentMetricContext = Metric.Context(name);

            _contexts = new ReadOnlyDictionary<TMessageType, IRequestMetric>(CreateDictionary(parentMetricContext, messageTypes, factory));

            if (factory != null)
            {
                _globalContext = factory.CreateGlobalMetric(parentMetricContext);
            }
        }

        private static Dictionary<TMessageType, IRequestMetric> CreateDictionary(MetricsContext parentCtx, TMessageType[] messageTypes, IMetricsFactory<TMessageType> factory)
        {
            var dictionary = new Dictionary<TMessageType, IRequestMetric>();
            if (factory != null)
            {
                var baseMetricCtx = parentCtx.Context("HandleRequest");
                foreach (var messageType in messageTypes)
                {
                    // Each message type gets its own child context, named by its invariant-culture
                    // text, such as an enum member's name.
                    var messageTypeStr = messageType.ToString(CultureInfo.InvariantCulture);
                    var metricForRequestType = factory.CreateMetric(baseMetricCtx.Context(messageTypeStr), messageType);
                    // Null metrics are left out, so lookups for that type find no metric.
                    if (metricForRequestType != null)
                        dictionary[messageType] = metricForRequestType;
                }
            }
            return dictionary;
        }

        private IRequestMetric GetMetrixObject(TMessageType msgType)
        {
            IRequestMetric metric;
            if (_contexts.TryGetValue(msgType, out metric))
            {
                return metric;
            }
            return null;
        }
        /// <summary>
        /// for scheduler metrics
        /// </summary>
        public async Task<TResult> RunAsync<TInput, TResult>(TInput input, Func<TInput, Task<TResult>> func)
        {
            return await RunAsync(_globalContext, input, func);
        }
        /// <summary>
        /// for general metrics
        /// </summary>
        private async Task<TResult> RunAsync<TInput, TResult>(IRequestMetric metric, TInput input, Func<TInput, Task<TResult>> func)
        {
            // A using block accepts a null value, so a missing metric just skips timing. End runs
            // in the finally block before the Start scope is disposed.
            using (metric?.Start())
            {
                try
                {
                    return await func(input);
                }
                catch (Exception ex)
                {
                    metric?.Exception(ex);
                    throw;
                }
                finally
                {
                    metric?.End();
                }
            }
        }
        /// <summary>
        /// Records the exception only on the global metric and returns it, so a caller can write
        /// throw metrics.Exception(e).
        /// </summary>
        public Exception Exception(Exception e)
        {
            _globalContext?.Exception(e);
            return e;
        }

        public async Task<Response<TMessageType>> RunAsync(Request<TMessageType> request, Func<Request<TMessageType>, Task<Response<TMessageType>>> api)
        {
            // Message types without a registered metric run the API untimed.
            var metric = GetMetrixObject(request.GetMessageType());
            return await RunAsync(metric, request, api);
        }
    }
}
