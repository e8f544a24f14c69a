/*
 * Name-value entry that also carries a separate display name.
 */
namespace Peldenor.Parameters.Parameters
{
    public interface IDisplayEntry : INameValue
    {
        string DisplayName { get; }
    }
}
