/*
 * Routes each incoming Request to a handler chosen by its message type, taking the handler table
 * from the derived class's ApiMap. The table is built once, on first use, and the metrics object
 * is then built from that table's keys, so the first request forces both. HandleRequest looks up
 * the handler, runs it through the metrics object's RunAsync, and turns any exception the handler
 * raises into a response through the overridable HandleException. The other virtual members return
 * null unless a derived class overrides them.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using AlveRia.ServiceMetrics;
using AlveRia.Transports;
using AlveRia.Exceptions;
using Metrics;

namespace AlveRia.Protobuf
{
    public abstract class ApiBinding<TMessageType, TServiceApi> : IMetricsFactory<TMessageType>
        where TMessageType : struct, IConvertible
        where TServiceApi : IServiceApi
    {
        #region Data
        protected readonly TServiceApi _api;

        /// <summary>
        /// Built on first access rather than in the constructor, so ApiMap runs only after a
        /// derived constructor has finished setting its own fields.
        /// </summary>
        protected readonly Lazy<IReadOnlyDictionary<TMessageType, Func<Request<TMessageType>, Task<Response<TMessageType>>>>> _apiMapper;
        protected readonly Lazy<ServiceMetrics<TMessageType>> _metrics;
        #endregion Data

        #region Class Lifecycle
        protected abstract IDictionary<TMessageType, Func<Request<TMessageType>, Task<Response<TMessageType>>>> ApiMap();

        protected ApiBinding(TServiceApi api, string name)
        {
            _api = api;

            // ExecutionAndPublication lets only one thread run Bindings; if Bindings throws, Lazy
            // caches that exception and every later access rethrows it.
            _apiMapper = new Lazy<IReadOnlyDictionary<TMessageType, Func<Request<TMessageType>, Task<Response<TMessageType>>>>>(Bindings, LazyThreadSafetyMode.ExecutionAndPublication);

            // Reading this value calls MessageTypes, which forces _apiMapper, so an undefined API
            // shows up here as the ArgumentException from Bindings.
            _metrics = new Lazy<ServiceMetrics<TMessageType>>(
                () => new ServiceMetrics<TMessageType>(name, MessageTypes(), this)
            );
        }

        private IReadOnlyDictionary<TMessageType, Func<Request<TMessageType>, Task<Response<TMessageType>>>> Bindings()
        {
            var queryMap = ApiMap();
            // A null or empty map is rejected, so a built binding always has at least one handler.
            if (queryMap == null || queryMap.Count < 1)
            {
                throw new ArgumentException("API is not defined!");
            }
            return new ReadOnlyDictionary<TMessageType, Func<Request<TMessageType>, Task<Response<TMessageType>>>>(queryMap);
        }

        private TMessageType[] MessageTypes()
        {
            return _apiMapper.Value.Keys.ToArray();
        }
        #endregion Class Lifecycle

        #region Abstract API Handlers
        public async Task<Response<TMessageType>> HandleRequest(Request<TMessageType> request)
        {
            var messageType = request.GetMessageType();

            Func<Request<TMessageType>, Task<Response<TMessageType>>> messageHandler;
            // An unknown type throws before the try block, so this failure never reaches
            // HandleException.
            if (!_apiMapper.Value.TryGetValue(messageType, out messageHandler))
            {
                throw _metrics.Value.Exception(new RequestDeserializationException($"Message type mapper missing message type key [{messageType}]"));
            }

            try
            {
                var response = await _metrics.Value.RunAsync(
                                            request,
                                            messageHandler
                                            );

                return response;
            }
            catch (AggregateException ae)
            {
                // Flatten unwraps nested aggregates: for an AggregateException holding another
                // that holds an IOException, InnerException is that IOException.
                return HandleException(request, ae.Flatten().InnerException);
            }
            catch (Exception x)
            {
                return HandleException(request, x);
            }
        }

        /// <summary>
        /// The base version returns null, so without an override a failed handler yields a null
        /// response instead of an exception.
        /// </summary>
        protected virtual Response<TMessageType> HandleException(Request<TMessageType> request, Exception e)
        {
            return null;
        }

        #endregion Abstract API Handlers

        #region Helper Methods
        protected string RequestFailureLogMessage(Request<TMessageType> request, Exception exception)
        {
            return $"Request failed. Request Id: {request.GetRequestId()} Type: {request.GetMessageType()} Exception: {exception.GetType()} Message: '{exception.Message}'";
        }
        #endregion Helper Methods

        #region IMetricHandler
        public virtual ServiceMetrics.IRequestMetric CreateMetric(MetricsContext context, TMessageType messageType)
        {
            return null;
        }

        public virtual IRequestMetric CreateGlobalMetric(MetricsContext contex)
        {
            return null;
        }
        #endregion IMetricHandler
    }
}
