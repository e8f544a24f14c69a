/*
 * Parses a list body into one StatusFileObject per element, all of the child context type, and
 * exposes them as indexed rows. Each element reports every key it adds or sets to a shared key
 * set, so WriteXmlSchema describes the union of keys across all elements. The constructor also
 * gives each element every key the child transformer marks as required, using the transformer's
 * default where the key is missing. TransformTypedData and Set apply to every element in turn.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.Xml;
using FDMStatusTypes.StatusParsing.Generic;
using FDMStatusTypes.StatusParsing.Transformations;

namespace FDMStatusTypes.StatusParsing
{
    public abstract class StatusFileListObject : StatusContextObject, IStatusRowIndexedCollection
    {
        private readonly StatusFileObject[] _elements;
        private readonly StatusValuesTransformer _transformer;
        private readonly ContextType _childContextType;
        /// <summary>
        /// Union of keys seen across all elements, filled by the OnKey callback. A key that repeats
        /// across elements is recorded once.
        /// </summary>
        private readonly HashSet<string> _keys = new HashSet<string>();

        protected StatusFileListObject(ContextType contextType, NamedContext body,
            IContentParserFactory parserFactory,
            ContextType childContextType) : base(contextType, body)
        {
            _childContextType = childContextType;
            _transformer = TransformationFactory.Transformer(childContextType);
            // ToArray is needed because the element count sizes the array before any element is
            // placed.
            var elements = parserFactory.Parser(ContentType.List).Parse(body).ToArray();
            var elementCount = elements.Length;
            _elements = new StatusFileObject[elementCount];

            foreach (var namedContext in elements) {
                var element = new StatusFileObject(childContextType, namedContext, parserFactory, OnKey);
                // Elements are stored by their parsed Index, not by enumeration order, so indices
                // must fall between 0 and count-1.
                _elements[namedContext.Index] = element;

                // Missing required keys go through Add, which fires OnKey, so these defaults also
                // show up in Keys() and in the schema.
                foreach (var key in _transformer.Required()) {
                    if (!element.HasKey(key)) {
                        element.Add(key, _transformer.Default(key));
                    }
                }
            }
        }

        public string XmlElementName => _childContextType.XmlName(BodyName);

        public StatusFileObject[] Elements => _elements;

        private void OnKey(string key)
        {
            _keys.Add(key);
        }

        public IEnumerable<string> Keys()
        {
            return _keys;
        }


        public override string ToString()
        {
            var sb = new StringBuilder();
            if (_elements == null) {
                return string.Empty;
            }

            sb.AppendLine("machineStatus" + ContextType + ")");
            foreach (var element in _elements) {
                sb.AppendLine(element.ToString());
            }

            return sb.ToString();
        }

        public override void WriteXmlSchema(XmlTextWriter xmlWriter)
        {
            _transformer.DumpSchema(Keys(), xmlWriter);
        }

        public void WriteXmlContent(string sElement, string childElement, XmlTextWriter xmlWriter)
        {
            //  can't write element with no children, xml schema validation will not work!
            if (_elements == null || _elements.Length == 0) {
                return;
            }

            xmlWriter.WriteStartElement(sElement);
            foreach (var element in _elements) {
                element.WriteXmlContent(childElement, xmlWriter);
            }

            xmlWriter.WriteEndElement();
        }

        public override void TransformTypedData()
        {
            if (_elements == null) {
                return;
            }

            var length = _elements.Length;
            for (var index = 0; index < length; index++) {
                _elements[index].TransformTypedData();
            }
        }

        /// <summary>
        /// Sets the key on every element, replacing any existing value. On an empty list it does
        /// nothing.
        /// </summary>
        public void Set(string key, string value)
        {
            foreach (var element in _elements) {
                element.Set(key, value);
            }
        }


        /// <summary>
        /// Returns null when the list is empty. The extracted-status logic uses this to pick the
        /// first queued job.
        /// </summary>
        public StatusFileObject FirstObject()
        {
            return _elements != null && _elements.Length > 0 ? _elements[0] : null;
        }

        public int Length => _elements == null ? 0 : _elements.Length;

        /// <summary>
        /// An index out of range returns null instead of throwing.
        /// </summary>
        public IStatusRow GetRow(int index)
        {
            if (index < 0 || index >= Length) {
                return null;
            }

            return _elements[index];
        }

        public int Count => Length;
    }
}
