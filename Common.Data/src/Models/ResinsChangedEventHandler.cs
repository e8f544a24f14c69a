namespace Common.Data.Models
{
    /// <summary>
    /// Raised by a tray when its resin list changes.
    /// </summary>
    public delegate void ResinsChangedEventHandler();
}
