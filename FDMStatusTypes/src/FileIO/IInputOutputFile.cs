namespace FDMStatusTypes.FileIO
{
    /// <summary>
    /// A file that can be both read and written.
    /// </summary>
    public interface IInputOutputFile : IInputFile, IOutputFile
    {
    }
}
