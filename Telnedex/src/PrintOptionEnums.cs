namespace Telnedex
{
    /// <summary>
    /// Tower kinds; zero is "no tower", as CmbOperations.GetPurgePartData expects. The numbers
    /// match PurgePartType and are passed on as ints to the engine.
    /// </summary>
    public enum CmbTowerType
    {
        None = 0,
        Purge = 1,
        Sacrificial = 2,
        none = None
    }

    /// <summary>
    /// Zero is "no tower", as CmbTowerOperations.GenerateTower expects.
    /// </summary>
    public enum CmbTowerHeight
    {
        None = 0,
        LastSwap = 1,
        Full = 2
    }

    public enum CmbTowerSupportHeight
    {
        LastSwap = 0,
        TowerTop = 1
    }

    /// <summary>
    /// Member names are the values written to the parameter selection (Value()).
    /// </summary>
    public enum AdaptiveSliceOptions
    {
        constant,
        Adaptive,
        BuildTray
    }

    /// <summary>
    /// The interior styles the parameter rules in Peldenor.Parameters know by name.
    /// </summary>
    public enum PartInteriorStyles
    {
        solid,
        sparse,
        semisparse,
        doublesparse,
        hexagram,
        permtriangular,
        hexagonal,
        poroushex,
        sawtooth
    }

    /// <summary>
    /// The support styles of Peldenor.Types.SupportType.
    /// </summary>
    public enum SupportTypes
    {
        Convex,
        Sparse,
        Basic,
        Surround,
        Breakaway
    }

    public enum SupportBaseModeOptions
    {
    }

    public enum PartBuildStyles
    {
        normal,
        draftAll,
        bsThin
    }

    public enum GrowSupportsOptions
    {
        smallgrow
    }

    public enum PerforateTypeOptions
    {
        PerfNone
    }
}
