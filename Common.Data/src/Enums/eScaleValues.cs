namespace Common.Data.Enums
{
    /// <summary>
    /// Unit of a model or a tray.
    /// </summary>
    public enum eScaleValues
    {
        Mm = 0,
        Cm = 1,
        M = 2,
        Inch = 3,
        Ft = 4
    }
}
