namespace Common.Data.Enums
{
    /// <summary>
    /// Special rule of a printer.
    /// </summary>
    public enum ePrinterSpecialRule
    {
        DoubleHead = 0
    }
}
