namespace Common.Data.Enums
{
    /// <summary>
    /// Operations the job spooler executes on a job.
    /// </summary>
    public enum JobOpCode
    {
        Print = 0,
        Stop = 1,
        Edit = 2,
        MoveUp = 3,
        MoveDown = 4,
        MoveTop = 5,
        MoveBottom = 6,
        Delete = 7,
        DeleteAll = 8,
        Resume = 9,
        SetNewStartDelay = 10,
        Reschedule = 11
    }
}
