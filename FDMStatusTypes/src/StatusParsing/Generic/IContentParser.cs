using System.Linq;

namespace FDMStatusTypes.StatusParsing.Generic
{
    /// <summary>
    /// Parses an encoded xml element at a specific spatial level.
    /// </summary>
    public interface IContentParser
    {
        /// <summary>
        /// Parse the content from the context names.
        /// </summary>
        NamedContext[] Parse(Context content);
    }
}
