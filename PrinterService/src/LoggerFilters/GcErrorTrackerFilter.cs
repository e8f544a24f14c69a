/*
 * NLog filter, named gc_error_tracker_filter in configuration, that creates the ILogEventFilter
 * type named by FilterClass on its first check, then returns the configured Action on a match and
 * Neutral otherwise.
 */
using System;
using NLog;
using NLog.Config;
using NLog.Filters;
using AlveRia;

namespace PrinterService.LoggerFilters
{
    [Filter("gc_error_tracker_filter")]
    public class GcErrorTrackerFilter : Filter
    {
        private ILogEventFilter _filter;
        [RequiredParameter]
        public string FilterClass { get; set; }

        protected override FilterResult Check(LogEventInfo logEvent)
        {
            if (_filter == null)
            {
                _filter = (ILogEventFilter)Activator.CreateInstance(Type.GetType(FilterClass, true));
            }

            return _filter.Match(logEvent) ? Action : FilterResult.Neutral;
        }
    }
}
