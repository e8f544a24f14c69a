/*
 * Kinds of collection. Unknown is zero and therefore the default value.
 */
namespace ZaldeRio.Models.Origin
{
    public enum OriginCollectionType
    {
        Unknown,
        Models,
        Materials
    }
}
