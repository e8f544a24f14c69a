namespace Common.Shared.Files
{
    /// <summary>
    /// The type of system entry (either a file or a directory)
    /// </summary>
    public enum FileSystemEntryType
    {
        /// <summary>
        /// Entry type is undefined (probably means entry path doesn't exist)
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// File entry
        /// </summary>
        File = 1,

        /// <summary>
        /// Directory entry
        /// </summary>
        Directory = 2
    }
}
