namespace Common.Data.Enums
{
    /// <summary>
    /// Status of the printer's embedded machine, as the printer bridge reports it.
    /// </summary>
    public enum ePrinterEmStatus
    {
    }
}
