/*
 * Read-only pair of a string name and its string value.
 */
namespace Peldenor.Parameters.Parameters
{
    public interface INameValue
    {
        string Name { get; }
        string Value { get; }
    }
}
