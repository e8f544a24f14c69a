/*
 * Finds each brace-delimited list element. The .NET balancing groups Open and Close-Open require
 * nested braces to balance before the final closing brace can end a match. Each element is keyed
 * by its match index as a string.
 */
using System.Text.RegularExpressions;
using FDMStatusTypes.StatusParsing.Generic;
using FDMStatusTypes.StatusParsing.Utility;

namespace FDMStatusTypes.StatusParsing.Parsers
{
    public class RegExListObjectParser : RegExContentParser
    {
        private const string ListObjectPattern = @"(?# leading white)\s*(?# open brace   )\{(?# not braces   )[^\{\}]*(?# nested open  )( ( (?<Open>\{)[^\{\}]*)+(?# nested close )  ( (?<Close-Open>\})[^\{\}]*)+ )*(?# check balance)(?(Open)(?!))(?# closing brace)\}";

        /// <summary>
        /// IgnorePatternWhitespace makes the literal spaces inside the pattern insignificant, while
        /// \s* still matches whitespace in the text.
        /// </summary>
        public RegExListObjectParser()
            :base(ListObjectPattern, 
                  RegexOptions.Multiline | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant, 
                  ToList )
        { }


        private static NamedContext ToList( Match curMatch, int  index, Context parentContext )
        {
            Capture capture = curMatch.Captures[ 0 ];
            int pos = capture.Index;
            int len = capture.Length;
            // The capture covers the whole match, including leading whitespace and both braces,
            // before it is adjusted by ref here.
            ParseUtils.TrimBraces( parentContext.Value, ref pos, ref len );

            return new NamedContext( index.ToString(), index, parentContext, pos, len );
        }
    }
}
