/*
 * Stores one status block as an ordered NameValueCollection of string keys and values, filled from
 * the key/value parser when a body is given. An optional callback runs on every Add and Set, and a
 * parent list uses it to collect keys. TransformTypedData rewrites, in place, the values of the
 * keys the context's transformer lists. The typed getters read the stored strings and fall back to
 * 0, false or null, logging when conversion throws or fails.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Text;
using System.Xml;
using FDMStatusTypes.StatusParsing.Generic;
using FDMStatusTypes.StatusParsing.Transformations;
using NLog;

namespace FDMStatusTypes.StatusParsing
{
    public class StatusFileObject : StatusContextObject, IStatusRow
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly StatusValuesTransformer _transformer;
        /// <summary>
        /// NameValueCollection allows several values per key. Add appends to an existing key, and
        /// Get then returns all values joined by commas, while Set replaces them.
        /// </summary>
        private readonly NameValueCollection _keys;
        private readonly Action<string> _onKey;

        internal StatusFileObject(ContextType contextType, NamedContext body,
            IContentParserFactory parserFactory, Action<string> onKey) : base(contextType, body)
        {
            _transformer = TransformationFactory.Transformer(contextType);
            _keys = new NameValueCollection();
            _onKey = onKey;
            if (body != null) {
                ParseKeywordValues(body, parserFactory);
            }
        }

        public StatusFileObject(ContextType contextType, NamedContext body, IContentParserFactory parserFactory)
            : this(contextType, body, parserFactory, null)
        {
        }

        /// <summary>
        /// An absent key returns an empty string, never null, so callers can call Equals on the
        /// result directly.
        /// </summary>
        public string ValueByName(string key)
        {
            var retVal = _keys.Get(key);
            return retVal ?? "";
        }

        /// <summary>
        /// Only keys the transformer lists are touched, and a key absent here is skipped, not
        /// created. The factory calls this after PopulateKeys and PopulateQueue, so those steps
        /// read the raw strings.
        /// </summary>
        public override void TransformTypedData()
        {
            foreach (var key in _transformer.Keys) {
                var value = _keys.Get(key);
                if (value != null) {
                    _keys[key] = _transformer.Transform(key, value);
                }
            }
        }

        /// <summary>
        /// Yields keys in insertion order. A key added more than once appears only once.
        /// </summary>
        public IEnumerable<string> Keys()
        {
            for (var i = 0; i < _keys.Count; i++) {
                yield return _keys.GetKey(i);
            }
        }

        public override void WriteXmlSchema(XmlTextWriter xmlWriter)
        {
            _transformer.DumpSchema(Keys(), xmlWriter);
        }

        public void WriteXmlContent(string sElement, XmlTextWriter xmlWriter)
        {
            _transformer.DumpXmlContent(sElement, _keys, xmlWriter);
        }

        /// <summary>
        /// Parses as a double using the invariant culture, then truncates toward zero, so "12.7"
        /// gives 12 and "-3.9" gives -3. Missing, empty or unparsable text gives 0.
        /// </summary>
        public int IntValueByName(string key)
        {
            var valueStr = ValueByName(key);
            var value = 0;

            if (valueStr == null || valueStr.Equals("")) {
                valueStr = "0";
            }

            if (double.TryParse(valueStr, NumberStyles.Any, CultureInfo.InvariantCulture, out var parseValue)) {
                value = (int) parseValue;
            }

            return value;
        }

        /// <summary>
        /// Missing values, empty values and text that fails invariant-culture parsing all give 0.0,
        /// the same as a stored zero.
        /// </summary>
        public double DoubleValueByName(string key)
        {
            var valueStr = ValueByName(key);
            var value = 0.0;

            if (valueStr == null || valueStr.Equals("")) {
                valueStr = "0.0";
            }

            if (double.TryParse(valueStr, NumberStyles.Any, CultureInfo.InvariantCulture, out var parseValue)) {
                value = parseValue;
            }

            return value;
        }

        /// <summary>
        /// Returns an empty string when there are no keys. Otherwise it returns the context type,
        /// then one tab-separated key/value line per key.
        /// </summary>
        public override string ToString()
        {
            var builder = new StringBuilder();
            builder.AppendLine(ContextType.ToString());
            if (_keys == null || _keys.Count == 0) {
                return "";
            }

            for (var i = 0; i < _keys.Count; i++) {
                builder.AppendLine($"\t{_keys.GetKey(i)} \t{_keys.Get(i)}");
            }

            return builder.ToString();
        }

        private void ParseKeywordValues(NamedContext body, IContentParserFactory parserFactory)
        {
            var keyValues = parserFactory.Parser(ContentType.KeyValue).Parse(body);
            foreach (var context in keyValues) {
                Add(context.Name, context.Value);
            }
        }

        public bool HasKey(string key)
        {
            return _keys.Get(key) != null;
        }

        /// <summary>
        /// Keeps any earlier value for the same key, so a key repeated in the body ends up with
        /// comma-joined values. The callback fires in every case.
        /// </summary>
        public void Add(string key, string value)
        {
            _keys.Add(key, value);
            _onKey?.Invoke(key);
        }

        public void Set(string key, string value)
        {
            _keys.Set(key, value);
            _onKey?.Invoke(key);
        }

        public bool HasColumn(String name)
        {
            return HasKey(name);
        }

        public string GetStringValue(string column)
        {
            return ValueByName(column);
        }

        /// <summary>
        /// Passes the ValueByName string to the transformer's static ParseTime, so an absent key
        /// arrives there as an empty string.
        /// </summary>
        public int? GetTimeInMinValue(string column)
        {
            return StatusValuesTransformer.ParseTime(GetStringValue(column));
        }

        /// <summary>
        /// Unlike ValueByName, the typed getters read the raw entry, so an absent key gets its own
        /// default without logging. Convert.ToBoolean accepts only "true" or "false" in any letter
        /// case, so "1" is logged and yields false.
        /// </summary>
        public bool GetBooleanValue(string column)
        {
            var value = _keys.Get(column);
            if (value == null) {
                return false;
            }
            try {
                return Convert.ToBoolean(value, CultureInfo.InvariantCulture);
            }
            catch (Exception e) {
                Logger.Error(e, "Error trying to extract boolean value for:" + column + " value:" + value);
                return false;
            }
        }

        /// <summary>
        /// Convert.ToInt32 on a string rejects decimals, so "12.7" is logged and returns 0, whereas
        /// IntValueByName returns 12.
        /// </summary>
        public int GetIntValue(string column)
        {
            var value = _keys.Get(column);
            if (value == null) {
                return 0;
            }
            try {
                return Convert.ToInt32(value, CultureInfo.InvariantCulture);
            }
            catch (Exception e) {
                Logger.Error(e, "Error trying to extract int value for:" + column + " value:" + value);
                return 0;
            }
        }

        public double GetDoubleValue(string column)
        {
            var value = _keys.Get(column);
            if (value == null) {
                return 0;
            }
            try {
                return Convert.ToDouble(value, CultureInfo.InvariantCulture);
            }
            catch (Exception e) {
                Logger.Error(e, "Error trying to extract double value for:" + column + " value:" + value);
                return 0;
            }
        }

        /// <summary>
        /// Returns null both for an absent key and for unparsable text, but logs only the second
        /// case.
        /// </summary>
        public DateTime? GetDateTimeValue(string column)
        {
            var value = _keys.Get(column);
            if (value == null) {
                return null;
            }
            if (DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out var dateTime)) {
                return dateTime;
            }
            Logger.Error("Error trying to extract DateTime value for:" + column + " value:" + value);
            return null;
        }

        public float GetFloatValue(string column)
        {
            var value = _keys.Get(column);
            if (value == null) {
                return 0.0f;
            }
            try {
                return Convert.ToSingle(value, CultureInfo.InvariantCulture);
            }
            catch (Exception e) {
                Logger.Error(e, "Error trying to extract float value for:" + column + " value:" + value);
                return 0.0f;
            }
        }
    }
}
