namespace Common.Data.Enums
{
    /// <summary>
    /// Flags of a tray job.
    /// </summary>
    [System.Flags]
    public enum eTrayFlags
    {
        SharedTray = 1,
        RestartableTray = 2,
        SliceTray = 4,
        PffTray = 8
    }
}
