namespace Common.Data.Enums
{
    /// <summary>
    /// Coating finish of a tray item; None, the default, lets a node without a coating be sent
    /// through a data contract.
    /// </summary>
    public enum eCoatingFinish
    {
        None = 0
    }
}
