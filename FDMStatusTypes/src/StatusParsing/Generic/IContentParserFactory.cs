namespace FDMStatusTypes.StatusParsing.Generic
{
    /// <summary>
    /// A factory that will build a <see cref="IContentParser"/> instance based on content <see cref="ContentType"/>
    /// </summary>
    public interface IContentParserFactory
    {
        /// <summary>
        /// Build a parser instance.
        /// </summary>
        IContentParser Parser(ContentType type);
    }
}
