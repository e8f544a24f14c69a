namespace PJService.Data.Messages
{
    /// <summary>
    /// Options of what to print on.
    /// </summary>
    public enum PrintOnObjectType
    {
        /// <summary>
        /// Explicitly 0, so a default or uninitialized value means nothing to print on.
        /// </summary>
        NO_PRINT_ON = 0,

        BOX,

        CYLINDER
    };

    public enum ToothClassName
    {
        /// <summary>
        /// Values are implicit, starting at 0, so inserting a name renumbers the ones after it.
        /// </summary>
        Molar,
        Incisor,
        Canine,
        Bridge,
        None
    }

    /// <summary>
    /// The class codes the teeth classifier gives a tray object; any other code reads as a molar.
    /// </summary>
    public enum TrayObjectsClassification
    {
        Incisor = 1,
        Canine = 2,
        Bridge = 3
    }
}
