/*
 * Splits text into key-value contexts by matching only the "-keyword" heading at a line start. The
 * base class takes each value as the text from the end of one heading to the start of the next
 * heading, or to the end of the text. That span is then passed through ParseUtils.TrimStatusValue.
 */
using System.Text.RegularExpressions;
using FDMStatusTypes.StatusParsing.Generic;
using FDMStatusTypes.StatusParsing.Utility;

namespace FDMStatusTypes.StatusParsing.Parsers
{
    public class RegExKeyValueStartContentParser : RegExStartContentParser
    {
        const string KeywordPattern =
        @"(?# whitespace -keyword       )^\s*-(?<KeyWord>(\w+))\s+";


        public RegExKeyValueStartContentParser()
            : base( true, KeywordPattern,
                    RegexOptions.Multiline | RegexOptions.CultureInvariant,
                    ToKeyValue )
        { }

        private static NamedContext ToKeyValue( Match curMatch, int startValue, int valueLength, int index, Context parentContext )
        {
            int pos = startValue;
            int len = valueLength;

            ParseUtils.TrimStatusValue( parentContext.Value,  ref pos, ref len   );

            return new NamedContext( ParseUtils.KeyWordToKey( curMatch.Groups[ "KeyWord" ].Value ), index, parentContext, pos, len );
        }
    }
}
