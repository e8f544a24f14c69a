namespace Common.Data.Enums
{
    /// <summary>
    /// Kind of node in a tray tree.
    /// </summary>
    public enum eNodeType
    {
        Tray = 0,
        Assembly = 1,
        Model = 2
    }
}
