/*
 * Splits the raw status text into top-level named blocks and registers a lazily built status
 * object for each recognised type, plus a derived Extracted object. Building Extracted first reads
 * every required block, then runs PopulateKeys on the new object and PopulateQueue on the queue,
 * and only then transforms typed data on all of them. Rows and lists are looked up by name through
 * a map that holds both the block name and its XML name. The Lazy wrappers use
 * ExecutionAndPublication, so each object is built at most once even when read concurrently.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using NLog;

using FDMStatusTypes.StatusParsing.Generic;
using FDMStatusTypes.StatusParsing.Transformations;

namespace FDMStatusTypes.StatusParsing
{
    public class StatusFileObjectFactory : IStatusDataSet
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Blocks that must all be present before the Extracted object can be built. If any is
        /// absent, CreateExtractedObject throws.
        /// </summary>
        private static readonly HashSet<ContextType> ShouldBeParsed = new HashSet<ContextType>(new[]
        {
            ContextType.General, ContextType.Cassette, ContextType.PreviousJob,
            ContextType.CurrentJob, ContextType.Queue, ContextType.Machine
        });
        private readonly Context _fullContext;
        private readonly IContentParserFactory _parserFactory;
        private readonly string _currentModelerIP;
        private readonly string _currentModelerName;

        public string CurrentModelerIp => _currentModelerIP;

        /// <summary>
        /// One object per type. A later block that maps to a type already present is skipped.
        /// </summary>
        private readonly Dictionary<ContextType, Lazy<StatusContextObject>> _objects = new Dictionary<ContextType, Lazy<StatusContextObject>>();
        /// <summary>
        /// Maps both the raw block name and its derived XML name to the type, so GetRow and GetList
        /// accept either form.
        /// </summary>
        private readonly Dictionary<string, ContextType> _xmlTablesMapping = new Dictionary<string, ContextType>();

        public StatusFileObjectFactory(IContentParserFactory parserFactory, string currentModelerIP, string currentModelerName, string statusText)
        {
            _currentModelerName = currentModelerName;
            _currentModelerIP = currentModelerIP;
            _parserFactory = parserFactory;

            try {
                _fullContext = new Context(statusText);
                var topLevelObjects = parserFactory.Parser(Generic.ContentType.Object).Parse(_fullContext);
                foreach (var namedContext in topLevelObjects) {
                    var nested = namedContext;
                    // A block with zero length is skipped entirely and never becomes an object.
                    if (nested.Length <= 0) {
                        continue;
                    }

                    var objectName = nested.Name;
                    // Any unrecognised name maps to Machine, so the first non-empty unrecognised
                    // block takes that slot and the check below drops later ones.
                    var type = FromName(objectName, out var childContext);
                    if (_objects.ContainsKey(type)) {
                        continue;
                    }

                    _xmlTablesMapping.Add(objectName, type);
                    if (childContext.HasValue) {
                        // For list blocks, the second name is derived from the child type, such as
                        // Spool for cassette, so the list is also reachable by its element name.
                        _xmlTablesMapping.Add(childContext.Value.XmlName(objectName), type);
                    }
                    else {
                        _xmlTablesMapping.Add(type.XmlName(objectName), type);
                    }

                    // The block body is parsed only on the first Value access.
                    _objects[type] =
                        new Lazy<StatusContextObject>(() => CreateStatusObject(type, nested), LazyThreadSafetyMode.ExecutionAndPublication);
                }

                // add legacy SP_DATA name for extracted object
               _xmlTablesMapping.Add(ContextType.Extracted.XmlName(), ContextType.Extracted);
                // Registered unconditionally, so GetObject(ContextType.Extracted) never reaches
                // the missing-object error. Reading it still throws when a required block is
                // absent.
                _objects[ContextType.Extracted] = new Lazy<StatusContextObject>(CreateExtractedObject, LazyThreadSafetyMode.ExecutionAndPublication);
            } catch (Exception e) {
                // Logs with the raw context and rethrows wrapped. If the Context constructor
                // itself threw, _fullContext is still null in the message.
                Logger.Error(e, "Error trying to parse objects for:" + currentModelerIP + " context:" + _fullContext);
                throw new StatusParsingException("Failed to status parse objects for:" + currentModelerIP, e);
            }
        }

        /// <summary>
        /// Forces the lazy build, so the first call for a type parses its block. Under
        /// ExecutionAndPublication, an exception thrown during that build is cached and rethrown on
        /// later reads.
        /// </summary>
        public StatusContextObject GetObject(ContextType type)
        {
            if (_objects.TryGetValue(type, out var status)) {
                return status.Value;
            }

            throw new StatusParsingException("Object for:" + type + " is missing!");
        }

        private StatusContextObject CreateExtractedObject()
        {
            // parse all objects first
            if (!ShouldBeParsed.All(key => _objects.ContainsKey(key))) {
                throw new StatusParsingException($"Status file is missing required information. defined keys:" + string.Join(", ", _objects.Keys));
            }

            // These casts rely on CreateStatusObject returning StatusFileCassette for Cassette and
            // StatusFileQueue for Queue.
            var general = (StatusFileObject) _objects[ContextType.General].Value;
            var cassette = (StatusFileCassette) _objects[ContextType.Cassette].Value;
            var previousJob = (StatusFileObject) _objects[ContextType.PreviousJob].Value;
            var currentJob = (StatusFileObject) _objects[ContextType.CurrentJob].Value;
            var queue = (StatusFileQueue) _objects[ContextType.Queue].Value;
            var machineObj = (StatusFileObject) _objects[ContextType.Machine].Value;
            var extracted = new StatusFileExtracted(general, cassette, previousJob, currentJob, queue, machineObj);
            Exception parsingError = null;
            // PopulateKeys reports failure through its return value and the ref argument instead
            // of throwing. A null error is replaced so the wrapped exception always has an inner
            // cause.
            var status = extracted.PopulateKeys(_currentModelerName, _currentModelerIP, ref parsingError);
            if (status != StsFileStatus.Success) {
                if (parsingError == null) {
                    parsingError = new Exception("Failed to populate keys for extracted object");
                }

                Logger.Error(parsingError, "Error trying to parse objects for:" + _currentModelerIP + " context:" + _fullContext);
                throw new StatusParsingException("Failed to populate keys for extracted object:" + _currentModelerIP, parsingError);
            }


            // Runs after PopulateKeys because it receives the populated extracted object.
            // parsingError is still null here, since the previous step succeeded.
            if (queue.PopulateQueue(general, extracted, currentJob, ref parsingError) != StsFileStatus.Success) {
                if (parsingError == null) {
                    parsingError = new Exception("Failed to PopulateQueue for queue object");
                }

                Logger.Error(parsingError, "Error trying to populate queue for:" + _currentModelerIP + " context:" + _fullContext);
                throw new StatusParsingException("Failed to populate queue for:" + _currentModelerIP, parsingError);
            }

            // Typed transformation happens only now, after both population steps have read the raw
            // string values.
            general.TransformTypedData();
            machineObj.TransformTypedData();
            cassette.TransformTypedData();
            previousJob.TransformTypedData();
            currentJob.TransformTypedData();
            queue.TransformTypedData();
            extracted.TransformTypedData();

            return extracted;
        }

        /// <summary>
        /// Names are compared case-sensitively. Only cassette and queue report a child type, which
        /// marks them as list blocks.
        /// </summary>
        private static ContextType FromName(string objectName, out ContextType? childContext)
        {
            childContext = null;
            if (objectName.Equals("general")) {
                return ContextType.General;
            }

            if (objectName.Equals("cassette")) {
                childContext = ContextType.Spool;
                return ContextType.Cassette;
            }

            if (objectName.Equals("currentJob")) {
                return ContextType.CurrentJob;
            }

            if (objectName.Equals("previousJob")) {
                return ContextType.PreviousJob;
            }

            if (objectName.Equals("queue")) {
                childContext = ContextType.Job;
                return ContextType.Queue;
            }

            return ContextType.Machine;
        }

        private StatusContextObject CreateStatusObject(ContextType type, NamedContext objectBody)
        {
            switch (type) {
                case ContextType.General:
                    return new StatusFileObject(ContextType.General, objectBody, _parserFactory);
                case ContextType.Cassette:
                    return new StatusFileCassette(objectBody, _parserFactory);
                case ContextType.CurrentJob:
                    return new StatusFileObject(ContextType.CurrentJob, objectBody, _parserFactory);
                case ContextType.PreviousJob:
                    return new StatusFileObject(ContextType.PreviousJob, objectBody, _parserFactory);
                case ContextType.Queue:
                    return new StatusFileQueue(objectBody, _parserFactory);
                default:
                    break;
            }

            return new StatusFileObject(ContextType.Machine, objectBody, _parserFactory);
        }

        /// <summary>
        /// Returns null for an unknown name. A known name forces the lazy build.
        /// </summary>
        private StatusContextObject GetObject(string name)
        {
            return _xmlTablesMapping.TryGetValue(name, out var type) ? _objects[type].Value : null;
        }

        public override string ToString()
        {
            var builder = new StringBuilder();
            foreach (var nameValuePair in _objects) {
                builder.AppendLine(nameValuePair.Key.ToString());
            }

            return builder.ToString();
        }

        /// <summary>
        /// Yields null when the named object is not a StatusFileObject.
        /// </summary>
        public IStatusRow GetRow(string name)
        {
            return GetObject(name) as StatusFileObject;
        }

        public IStatusRowIndexedCollection GetList(string name)
        {
            return  GetObject(name) as StatusFileListObject;
        }

        /// <summary>
        /// Forces the Extracted build, so a missing block or a population failure surfaces here as
        /// a StatusParsingException.
        /// </summary>
        public void Validate()
        {
            if (_objects[ContextType.Extracted].Value == null) {
                throw new StatusParsingException("Status file is missing required extracted object:" + string.Join("", _objects.Keys));
            }
        }
    }
}
