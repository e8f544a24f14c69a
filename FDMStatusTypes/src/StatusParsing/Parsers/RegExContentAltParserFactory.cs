/*
 * Picks one of three start-anchored parsers by ContentType. Object and List map to their own
 * parsers, and every other value falls back to the key-value parser. Each parser is created once
 * per factory, and the same instance is returned on every call, so the parsers are shared by all
 * callers of that factory.
 */
using FDMStatusTypes.StatusParsing.Generic;

namespace FDMStatusTypes.StatusParsing.Parsers
{
    public class RegExContentAltParserFactory : IContentParserFactory
    {
        private readonly RegExObjectParserStartContentParser _objectParser = new RegExObjectParserStartContentParser();
        private readonly RegExListStartContentParser _listParser = new RegExListStartContentParser();
        private readonly RegExKeyValueStartContentParser _keyValueParser = new RegExKeyValueStartContentParser();

        public IContentParser Parser( ContentType type )
        {
            switch ( type )
            {
                case ContentType.Object:
                    return _objectParser;

                case ContentType.List:
                    return _listParser;

                default:
                    return _keyValueParser;
            }
        }
    }
}
