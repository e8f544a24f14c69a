namespace Common.Data.Enums
{
    /// <summary>
    /// Tray item validation errors; a value that is no member is a combination of these bits.
    /// </summary>
    [System.Flags]
    public enum eValidationErrorCode
    {
        UnableToMove = 1,
        BrickWallOverlay = 16,
        InsufficientSpaceTooth = 32
    }
}
