namespace Common.Data.Enums
{
    /// <summary>
    /// Printer history event types.
    /// </summary>
    public enum HistoryEventTypeEnum
    {
        MachineReset = 2
    }
}
