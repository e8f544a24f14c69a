/*
 * Splits status text into named objects by matching each "set machineStatus(Name) {" heading at a
 * line start. The value runs from just after the heading to the next heading or to the end of the
 * text. Its length is then passed to ParseUtils.TrimCharFromEndIgnoreWhiteSpace with '}' and ';'.
 * The strict flag, captured by the constructor's lambda, decides whether a failed end check drops
 * the object.
 */
using System.Text.RegularExpressions;
using FDMStatusTypes.StatusParsing.Generic;
using FDMStatusTypes.StatusParsing.Utility;
using NLog;

namespace FDMStatusTypes.StatusParsing.Parsers
{
    public class RegExObjectParserStartContentParser : RegExStartContentParser
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        
        private static readonly char[] TrimEndPattren = {'}',';'};

        private const string StatusObjectStartPattern =
        @"^[\s]*set[\s]+machineStatus\((?<ArrayName>(\w)+)\)[\s]+[\{]";
        public RegExObjectParserStartContentParser( bool strict = false )
            :base(true, StatusObjectStartPattern, 
                  RegexOptions.Multiline | RegexOptions.CultureInvariant, 
                  ( curMatch, startValue, valueLength, index, parentContext )=> ToKeyValue (  strict,  curMatch, startValue, valueLength, index, parentContext ) )
        { }


        private static NamedContext  ToKeyValue ( bool strict, Match curMatch, int startValue, int valueLength, int index, Context parentContext )
        {
            int pos = startValue;
            int len = valueLength;
            string name = curMatch.Groups[ "ArrayName" ].Value;

            if ( string.IsNullOrEmpty( name ) )
            {
                return null;
            }
            // A false result is always logged. In strict mode the object is dropped; otherwise the
            // span is kept as it stands.
            if ( ! ParseUtils.TrimCharFromEndIgnoreWhiteSpace( parentContext.Value, pos, ref len, TrimEndPattren ) )
            {
                Logger.Error($"Missing end of object. start:{pos} length:{len} Context: {parentContext}");
                if ( strict )
                {
                    return null;
                }
            }
            // An empty or negative length yields null, which the base loop leaves out of the
            // result.
            if (len <= 0)
            {
                return null;
            }
            return new NamedContext( name, index, parentContext, pos, len);
        }
    }
}
