/*
 * Base parser for formats where only the start of each entry can be matched. Each match's value
 * runs up to the next match or to the end of the text. A subclass delegate turns the match and
 * that span into a NamedContext, or into null to skip it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using FDMStatusTypes.StatusParsing.Generic;

namespace FDMStatusTypes.StatusParsing.Parsers
{
    public class RegExStartContentParser : IContentParser
    {
        private readonly bool _excludeMatch;

        private readonly Regex _regex;

        private readonly
            Func
                <
                Match, int, int, int, Context,
                NamedContext
                > _contextCreator;

        protected RegExStartContentParser( bool excludeMatch, string pattern, RegexOptions options, Func<Match, int, int, int, Context, NamedContext> contextCreator )
        {
            _excludeMatch = excludeMatch;
            _regex = new Regex( pattern, options);
            _contextCreator = contextCreator;
        }

        public NamedContext[] Parse( Context context )
        {
            var target = context.Value;
            if ( string.IsNullOrEmpty( target ) )
            {
                return new NamedContext[0];
            }
            var curMatch = _regex.Match( target );
            var ret = new List<NamedContext>();
            var index = 0;
            while ( curMatch.Success )
            {
                // When _excludeMatch is true, the value starts just after the heading; otherwise
                // it includes the heading. Example: headings at 0 (length 5) and at 20 give a
                // first value with start 5 and length 20 - 5 = 15.
                var startValue = curMatch.Index + ( _excludeMatch ? curMatch.Length : 0 );
                var nextMatch = curMatch.NextMatch();
                var valueLength = ( nextMatch.Success ? nextMatch.Index : target.Length ) - startValue;
                // index increments even when the creator returns null, so the kept contexts can
                // have gaps in their indexes.
                var curContext = _contextCreator.Invoke( curMatch, startValue, valueLength, index++, context );
                if ( curContext != null )
                {
                    ret.Add( curContext );
                }
                curMatch = nextMatch;
            }
            return ret.ToArray();
        }

    }
}
