/*
 * Base parser that finds every match of one regex in a context's text. Each non-empty match is
 * turned into a NamedContext by a creator delegate that the subclass passes to the protected
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using FDMStatusTypes.StatusParsing.Generic;

namespace FDMStatusTypes.StatusParsing.Parsers
{
    public class RegExContentParser : IContentParser
    {
        private readonly Regex _regex;

        private readonly Func<Match, int, Context, NamedContext> _contextCreator;

        protected RegExContentParser( string pattern, RegexOptions options, Func<Match, int, Context, NamedContext> contextCreator )
        {
            _regex = new Regex( pattern, options);
            _contextCreator = contextCreator;
        }

        public NamedContext[] Parse( Context context )
        {
            var target = context.Value;
            // Null or empty text yields an empty array, so the regex never runs.
            if ( string.IsNullOrEmpty( target ) )
            {
                return new NamedContext[0];
            }

            MatchCollection matches = _regex.Matches( target );

            var ret = new List<NamedContext>();

            for ( var cn = 0; cn < matches.Count; cn++ )
            {
                Match curMatch = matches[ cn ];
                // Zero-length matches are skipped, but cn still counts them. The index handed to
                // the creator is therefore the match's position in the full collection, and
                // indexes can have gaps.
                if ( curMatch.Length > 0 )
                {
                    ret.Add( _contextCreator( curMatch, cn, context ) );
                }
            }

            return ret.ToArray();
        }

    }
}
