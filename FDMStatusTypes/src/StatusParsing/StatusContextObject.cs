/*
 * Holds the context type and parsed named body that every status object shares, and makes
 * subclasses implement typed-value conversion and XML schema output. XmlName is derived from the
 * context type and the body name, which is null when there is no body.
 */
using System.Xml;
using FDMStatusTypes.StatusParsing.Generic;
using FDMStatusTypes.StatusParsing.Transformations;

namespace FDMStatusTypes.StatusParsing
{
    public abstract class StatusContextObject
    {
        private readonly ContextType _type;
        private readonly NamedContext _body;

        public abstract void TransformTypedData();

        public abstract void WriteXmlSchema(XmlTextWriter xmlWriter);

        protected StatusContextObject(ContextType contextType, NamedContext body)
        {
            _type = contextType;
            _body = body;
        }

        public string BodyName => _body?.Name;

        public string XmlName => ContextType.XmlName(BodyName);

        public NamedContext Body => _body;

        public ContextType ContextType => _type;
    }
}
