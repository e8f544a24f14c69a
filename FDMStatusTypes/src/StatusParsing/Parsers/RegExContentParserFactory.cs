/*
 * Does the same ContentType dispatch as the start-anchored factory but returns the whole-match
 * parsers: object, list-object, or key-value for any other type. Each parser is built once per
 * factory and shared across calls.
 */
using FDMStatusTypes.StatusParsing.Generic;

namespace FDMStatusTypes.StatusParsing.Parsers
{
    public class RegExContentParserFactory : IContentParserFactory
    {
        private readonly RegExObjectParser _objectParser = new RegExObjectParser();
        private readonly RegExListObjectParser _listParser = new RegExListObjectParser();
        private readonly RegExKeyValueParser _keyValueParser = new RegExKeyValueParser();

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
