/*
 * Wraps an NLog ILogger so that every exception it logs first carries a fixed set of key/value
 * pairs in its Data dictionary. The pairs are given to the constructor. Overloads that take no
 * exception pass straight through without them.
 */
using System.Collections.Generic;
using NLog;

namespace PrinterService.PSUtil
{
    public class ExceptionDataLogger
    {
        private readonly ILogger _core;
        private readonly IReadOnlyDictionary<string, string> _excData;

        public ExceptionDataLogger(ILogger core, IReadOnlyDictionary<string, string> excData)
        {
            _core = core;
            _excData = excData;
        }

        /// <summary>
        /// Writes through the indexer, so a key already present in exc.Data is overwritten. The
        /// exception keeps these entries after logging, for example if it is rethrown.
        /// </summary>
        private void AddExceptionData(System.Exception exc)
        {
            foreach (var data in _excData)
            {
                exc.Data[data.Key] = data.Value;
            }
        }

        /// <summary>
        /// The data is added before the call so that it is already on the exception when the
        /// wrapped logger renders it.
        /// </summary>
        public void Error(System.Exception exc, string msg, params object[] args)
        {
            AddExceptionData(exc);

            _core.Error(exc, msg, args);
        }

        public void Warn(System.Exception exc, string msg, params object[] args)
        {
            AddExceptionData(exc);

            _core.Warn(exc, msg, args);
        }

        public void Warn(string msg, params object[] args)
        {
            _core.Warn(msg, args);
        }

        public void Info(string msg, params object[] args)
        {
            _core.Info(msg, args);
        }

        public void Info(System.Exception exc, string msg, params object[] args)
        {
            AddExceptionData(exc);

            _core.Info(exc, msg, args);
        }

        public void Debug(string msg, params object[] args)
        {
            _core.Debug(msg, args);
        }

        public void Debug(System.Exception exc, string msg, params object[] args)
        {
            AddExceptionData(exc);

            _core.Debug(exc, msg, args);
        }
    }
}
