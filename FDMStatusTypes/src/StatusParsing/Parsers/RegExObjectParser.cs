/*
 * Matches each "set machineStatus(Name) { ... };" block as a whole. It yields a context named by
 * ArrayName whose range is the ArrayBody group. That group is lazy, so it ends at the first
 * closing brace, whitespace or asterisk that is followed by a semicolon.
 */
using System.Text.RegularExpressions;
using FDMStatusTypes.StatusParsing.Generic;
using FDMStatusTypes.StatusParsing.Utility;

namespace FDMStatusTypes.StatusParsing.Parsers
{
    public class RegExObjectParser : RegExContentParser
    {
        private const string StatusObjectPattern =
         @"[\s]*set[\s]+machineStatus\((?<ArrayName>(\w)+)\)[\s]+[\{](?<ArrayBody>([\s\w\S\p{P}\p{M}]*?))[\}\s*][;]";

        public RegExObjectParser()
            :base(StatusObjectPattern, 
                  RegexOptions.Multiline | RegexOptions.CultureInvariant, 
                  ToObject )
        { }


        private static NamedContext ToObject( Match curMatch, int index, Context parentContext )
        {
            var name = curMatch.Groups[ "ArrayName" ].Value;
            var arrayBody = curMatch.Groups[ "ArrayBody" ];
            return new NamedContext( name, index, parentContext, arrayBody.Index, arrayBody.Length);
        }
    }
}
