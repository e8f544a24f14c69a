namespace Common.Data.Enums
{
    /// <summary>
    /// Grid style of a tray item; other values are grid style ids of the printer database.
    /// </summary>
    public enum eGridStyle : byte
    {
        None = 0
    }
}
