/*
 * Parses "-keyword value" pairs with one regex that matches each pair as a whole. Per the
 * pattern's inline comments, the value may be a single word, a negative or exponential number, a
 * braced block, or a quoted string on one or more lines.
 */
using System.Text.RegularExpressions;
using FDMStatusTypes.StatusParsing.Generic;
using FDMStatusTypes.StatusParsing.Utility;

namespace FDMStatusTypes.StatusParsing.Parsers
{
    public class RegExKeyValueParser : RegExContentParser
    {
        const string KeywordValuePattern =
                @"(?# whitespace -keyword       )\s*-(?<KeyWord>(\w+))(?# space, named group value  )\s+(?<KeyValue>(?# single word               )(\b\S+\b)+?|(?# negative num, exponential )-\d+[\.]?\d*([eE]?[+-]?\d+)?|(?# { single/multi line }     )\{[.\S\n\s-[\}]]*?\}|(?# single line inside quotes )""[^\n]*""|(?# multi line inside quotes  )(""[.\S\n\s-[""]]*?""))";

        public RegExKeyValueParser()
            : base( KeywordValuePattern,
            RegexOptions.Multiline | RegexOptions.CultureInvariant,
        ToKeyValue )
        { }


        private static NamedContext ToKeyValue( Match curMatch, int index, Context parentContext )
        {
            // Only the KeyValue group's span becomes the context's range. It passes by ref through
            // ParseUtils.TrimStatusValue, and the keyword becomes the key through
            // ParseUtils.KeyWordToKey.
            var Value = curMatch.Groups[ "KeyValue" ];
            int pos = Value.Index;
            int len = Value.Length;
            ParseUtils.TrimStatusValue( parentContext.Value, ref pos, ref len );
            return new NamedContext( ParseUtils.KeyWordToKey( curMatch.Groups[ "KeyWord" ].Value ), index, parentContext, pos, len );
        }
    }
}
