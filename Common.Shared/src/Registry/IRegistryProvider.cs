namespace Common.Shared.Registry
{
    /// <summary>
    /// Registry reader object,
    /// survilence a dedicated windows registry entry.
    /// </summary>
    public interface IRegistryProvider
    {
        /// <summary>
        /// Returns the names of the direct child keys under the full key path.
        /// </summary>
        string[] GetChildKeyNames(string parentKeyFullPath);
    }
}
