namespace Common.Data.Enums
{
    /// <summary>
    /// Kinds of printer data the job manager keeps in its cache.
    /// </summary>
    public enum eCachedDataType
    {
        PrinterInfo = 0,
        PrinterExtraDetails = 1,
        LicenseInfo = 2,
        EmbeddedParameters = 3,
        PrinterCustomValues = 4,
        PrinterErrors = 5,
        ResinTanksStatus = 6,
        PrinterHistoryData = 7,
        EmbeddedLatestVersion = 8,
        JMLatestVersion = 9
    }
}
