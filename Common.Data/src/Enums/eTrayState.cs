namespace Common.Data.Enums
{
    /// <summary>
    /// State of a job (tray) in the queue and on the printer.
    /// </summary>
    public enum eTrayState
    {
        NotStarted = 0,
        Queued = 1,
        Delayed = 2,
        Waiting = 3,
        Running = 4,
        PrintingInProgress = 5,
        PrintingFinished = 6,
        Stopping = 7,
        Stopped = 8,
        Error = 9,
        Opened = 10,
        Prepareing = 11,
        Prepared = 12,
        Printing = 13,
        Pausing = 14,
        Paused = 15,
        Aborting = 16,
        Aborted = 17,
        Completing = 18,
        Completed = 19,
        CompletionSuccessfulConditional = 20
    }
}
