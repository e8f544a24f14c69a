namespace Common.Data.Enums
{
    /// <summary>
    /// Printing technology of a printer family.
    /// </summary>
    public enum PrintingTechnology
    {
        PolyJet = 0
    }
}
