/*
 * Splits list content at each opening brace that is followed by a first "-keyword". Because
 * excludeMatch is false, each value span starts at the brace match itself and runs to the next
 * match or to the end of the text. Each element is keyed by its index.
 */
using System.Text.RegularExpressions;
using FDMStatusTypes.StatusParsing.Generic;
using FDMStatusTypes.StatusParsing.Utility;

namespace FDMStatusTypes.StatusParsing.Parsers
{

    public class RegExListStartContentParser : RegExStartContentParser
    {
        /// <summary>
        /// The pattern has no ^ anchor, so a heading can start anywhere in the text, not only at a
        /// line start.
        /// </summary>
        private const string FirstKeywordPattern = @"(?# whitespace-keyword after opening brace )\s*\{\s*-(?<KeyWord>(\w+))\s+";

        public RegExListStartContentParser()
            :base(false, FirstKeywordPattern, 
                  RegexOptions.Multiline | RegexOptions.CultureInvariant, 
                  ToKeyValue )
        { }


        private static NamedContext  ToKeyValue ( Match curMatch, int startValue, int valueLength, int index, Context parentContext )
        {
            int pos = startValue;
            int len = valueLength;
            //cut start trailing white space
            ParseUtils.TrimWhiteSpace( parentContext.Value, ref pos, ref len );
            // cut start closing brace
            ParseUtils.TrimBraces( parentContext.Value, ref pos, ref len );

            return new NamedContext( index.ToString(), index, parentContext, pos, len );
        }
    }
}
