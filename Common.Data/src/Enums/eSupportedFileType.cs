namespace Common.Data.Enums
{
    /// <summary>
    /// Supported printer database file types; the member name is the file extension.
    /// </summary>
    public enum eSupportedFileType
    {
        ADB = 0
    }
}
