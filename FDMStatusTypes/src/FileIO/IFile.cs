namespace FDMStatusTypes.FileIO
{
    /// <summary>
    /// Common contract for input and output files; Valid means the file exists for inputs but only
    /// that the destination directory exists for outputs.
    /// </summary>
    public interface IFile
    {
        /// <summary>
        /// Properties describing file name.
        /// </summary>
        string Name { get; }
        string FullName { get; }
        string Extension { get; }

        /// <summary>
        /// Delete the file system reference to the file.
        /// </summary>
        void Delete();


        /// <summary>
        /// Checks whether the input file exists.
        /// For output files, returns whether the destination directory exists.
        /// </summary>
        bool Valid { get; }
    }
}
