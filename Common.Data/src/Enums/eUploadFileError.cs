namespace Common.Data.Enums
{
    /// <summary>
    /// Result of a file upload to the job manager.
    /// </summary>
    public enum eUploadFileError
    {
        Success = 0,
        InsufficientSpace = 1,
        FailedToSaveTemporaryFile = 2,
        MetadataFileIsMissing = 3,
        WrongMachineId = 4,
        WrongVersion = 5
    }
}
