namespace Common.Data.Enums
{
    /// <summary>
    /// Rule a printer applies to the materials of a tray; the member name is also the rule name.
    /// </summary>
    public enum ePrinterMaterialsRule
    {
        MinimalAmount = 0,
        ShoreALevel = 1,
        ShoreALevel_8020 = 2,
        Opacity = 3,
        LessThreeBuildMaterials = 4
    }
}
