namespace Common.Data.Enums
{
    /// <summary>
    /// Result code of service and job queue operations.
    /// </summary>
    public enum eErrorCode
    {
        Success = 0,
        Failure = 1,
        InternalError = 2,
        NoSuchError = 3,
        JobNotFound = 4,
        JobOperationFailure = 5,
        JobFuncNotImplemented = 6,
        CurrentJobIsDeleted = 7,
        SpecifiedJobIdNotFoundErrorMessage = 8,
        OnlyWhenStatusIsNotStartedErrorMessage = 9,
        QueueEmptyErrorMessage = 10
    }
}
