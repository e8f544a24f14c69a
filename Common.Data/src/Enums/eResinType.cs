namespace Common.Data.Enums
{
    /// <summary>
    /// Kind of resin a node or an ignore list refers to.
    /// </summary>
    public enum eResinType
    {
        RGBA = 0,
        Material = 1,
        DigitalMaterial = 2,
        Texture = 3,
        Support = 4
    }
}
