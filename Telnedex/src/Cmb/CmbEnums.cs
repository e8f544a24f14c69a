namespace Telnedex.Cmb
{
    /// <summary>
    /// Which material the first layer holds; the names are lowercase, as ToFirstLayer expects.
    /// </summary>
    public enum FirstLayer
    {
        model,
        support,
        both
    }

    /// <summary>
    /// Bead modes of a CMB move. Part modes lie from beadInterior up to beadPart_FIRST and support
    /// modes from beadCustomSupport up to bm_FIRST, as FirstLayerReader classifies them.
    /// </summary>
    public enum CmbBeadMode
    {
        beadInterior,
        beadSurface,
        beadPart_FIRST,
        beadCustomSupport,
        bm_FIRST,
        bmRasterVisible
    }

    public enum CmbFlowBoundary
    {
    }

    public enum CmbMoveVersion
    {
    }

    public enum CmbInfoStatus
    {
        Success,
        Error,
        RequiresConversion,
        RequiresExtendedConversion
    }

    public enum CmbMergeMethod
    {
        CmbMergeDefault,
        legacy
    }
}
