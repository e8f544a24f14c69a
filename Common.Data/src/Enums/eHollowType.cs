namespace Common.Data.Enums
{
    /// <summary>
    /// Hollowing of a model.
    /// </summary>
    public enum eHollowType
    {
        Unchecked = 0,
        ForcedByResin = 1
    }
}
