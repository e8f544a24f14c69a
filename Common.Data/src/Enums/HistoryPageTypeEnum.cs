namespace Common.Data.Enums
{
    /// <summary>
    /// Printer history page types.
    /// </summary>
    public enum HistoryPageTypeEnum
    {
        TurnOn = 1
    }
}
