namespace Common.Data.Enums
{
    /// <summary>
    /// Kind of printer tank or of estimated material.
    /// </summary>
    public enum eTankType
    {
        Model = 0,
        Support = 1,
        Waste = 2,
        Flush = 3,
        Adjuster = 4,
        Resins = 5
    }
}
