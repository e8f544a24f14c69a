/*
 * Holds the fixed table that maps each ContextType to its StatusValuesTransformer. The table is
 * built lazily on first use and then shared. Transformer looks a type up and falls back to an
 * empty transformer that passes every value through unchanged. Job, CurrentJob and PreviousJob
 * share one transformer instance, including its required-key list, while Extracted has a
 * transformer of its own.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Xml.Schema;
using FDMStatusTypes.StatusParsing.Generic;
using FDMStatusTypes.StatusParsing.MultiExtruder;
using NLog;
using PrinterService;

namespace FDMStatusTypes.StatusParsing.Transformations
{
    public class TransformationFactory
    {
        //	associate ValueDataType with string keys
        private static ReadOnlyDictionary<ContextType, StatusValuesTransformer> BuildTrandforms()
        {
            var ret = new Dictionary<ContextType, StatusValuesTransformer>();

            // General: startTime and serverTime are epoch seconds rendered as local DateTime.
            // elapsedBuildTime and serverTimeZoneOffset become h:mm, and since FormatTime turns
            // zero or negative seconds into an empty string, that applies to the offset as well.
            ret.Add( ContextType.General, new StatusValuesTransformer.Builder()
                                                    .Register( ValueDataType.DateTime, new[] { "startTime", "serverTime" } )
                                                    .Register( ValueDataType.Time, new[] { "elapsedBuildTime", "serverTimeZoneOffset" } )
                                                    .Build() );

            // Machine: only the two tip odometers are converted, as six-decimal floats with
            // trailing zeros trimmed. All other machine keys pass through.
            ret.Add( ContextType.Machine, new StatusValuesTransformer.Builder()
                                                    .Register( ValueDataType.Float6, new[] { "modelTipOdometer", "supportTipOdometer" } )
                                                    .Build() );

            // Builds one Job transformer. It converts timestamps as epoch DateTime, durations as
            // h:mm, material totals, consumption and part bounds as F6 floats, and remaining
            // amounts as F3 floats. The thumbnail is passed through unchanged but typed
            // xs:base64Binary in schemas, and pack becomes a spaced comma list. Require lists the
            // keys a job is expected to carry, and Required exposes them.
            var JobTransformationInstance  = new StatusValuesTransformer.Builder()
                                                    .Register( ValueDataType.DateTime,
                                                               new[] { "submitTime", "startTime", "endTime", "completetime" } )
                                                    .Register( ValueDataType.Time,
                                                               new[] { "buildTime", "estimatedBuildTime" } )
                                                    .Register( ValueDataType.Float6,
                                                                new[]
                                                                    {
                                                                        "partTotalMatl", "supportTotalMatl", "partConsumed", "supportConsumed",
                                                                        "partMinX", "partMinY", "partMinZ", "partMaxX", "partMaxY", "partMaxZ"
                                                                    } )
                                                    .Register( ValueDataType.Float3,
                                                               new[] { "remainingPart", "remainingSupport" } )
                                                    .Register( ValueDataType.Binary, new[] { "thumbnail" } )
                                                    .Register( ValueDataType.Pack, new[] { "pack" } )
                                                    .Require( new[]
                                                                  {
                                                                      "jobName", "jobid", "warning", "owner", "submitTime",
                                                                      "estimatedBuildTime",
                                                                      "completetime", "partTip", "supportTip", "partMatlName", "supportMatlName",
                                                                      "partTotalMatl",
                                                                      "supportTotalMatl", "remainingPart", "remainingSupport",
                                                                      "pack"
                                                                  } )
                                                    .Build();

            // The same instance serves three context types, so any change to this builder chain
            // affects all of them.
            ret.Add( ContextType.Job, JobTransformationInstance);
            ret.Add( ContextType.CurrentJob, JobTransformationInstance);
            ret.Add( ContextType.PreviousJob, JobTransformationInstance);

            // Spool: remainingMatl and initialMatl as F6 floats, serialNumber cut at its decimal
            // point, and mfgDate and _1stUsageDate normalized to yyyy-MM-dd, falling back to
            // today's date when missing or unparseable.
            ret.Add( ContextType.Spool, new StatusValuesTransformer.Builder()
                                                    .Register( ValueDataType.Float6, new[] { "remainingMatl", "initialMatl" } )
                                                    .Register( ValueDataType.SerialNumber, new[] { "serialNumber" } )
                                                    .Register( ValueDataType.Date, new[] { "mfgDate", "_1stUsageDate" } )
                                                    .Build() );
            // actually, extracted doesn't have it's own context type in status, but it maps to currentJob
            // we use it for the transformation so that we can create it's own context (like machine or spool above)
            ret.Add( ContextType.Extracted, new StatusValuesTransformer.Builder()
                                                    .Register( ValueDataType.DateTime, new[] { "startTimeRaw" } )
                                                    .Register( ValueDataType.Time, new[] { "timeRemaining" } )
                                                    .Register( ValueDataType.Float6,
                                                               new[]
                                                                   {
                                                                       "modelMatlTotalPart", "supportMatlTotalPart", "modelMatlRemainingPart",
                                                                       "supportMatlRemainingPart",
                                                                       "modelMatlRemainingSpool",
                                                                       "supportMatlRemainingSpool"
                                                                   } )
                                                    .Build() );

            // The ReadOnlyDictionary wrapper keeps callers from adding or replacing entries in the
            // shared table.
            return new ReadOnlyDictionary<ContextType, StatusValuesTransformer>( ret );
        }

        /// <summary>
        /// ExecutionAndPublication runs BuildTrandforms at most once, even under concurrent first
        /// calls, and every thread gets the same table.
        /// </summary>
        private static readonly Lazy<ReadOnlyDictionary<ContextType, StatusValuesTransformer>> _transformers =
            new Lazy<ReadOnlyDictionary<ContextType, StatusValuesTransformer>>( BuildTrandforms,
            LazyThreadSafetyMode.ExecutionAndPublication );

        /// <summary>
        /// Empty transformer for types without an entry. It has no registered keys, so Transform
        /// returns values unchanged, XmlType reports xs:string, Default gives "" and Required is
        /// empty.
        /// </summary>
        private static readonly Lazy<StatusValuesTransformer> _none = new Lazy<StatusValuesTransformer>( ()=>new StatusValuesTransformer.Builder().Build(),
                                                                                                   LazyThreadSafetyMode.ExecutionAndPublication );

        /// <summary>
        /// Example: ContextType.CurrentJob returns the shared job transformer, while a type absent
        /// from the table returns the single shared empty transformer.
        /// </summary>
        public static StatusValuesTransformer Transformer( ContextType type )
        {
            StatusValuesTransformer transformer;
            if ( _transformers.Value.TryGetValue( type, out transformer ) )
            {
                return transformer;
            }
            return _none.Value;
        }
    }
}
