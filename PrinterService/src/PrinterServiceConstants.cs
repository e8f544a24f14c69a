namespace PrinterService
{
    /// <summary>
    /// These values form paths and names on disk; changing one moves where existing data and
    /// configuration are looked for.
    /// </summary>
    public static class PrinterServiceConstants
    {
        /// <summary>
        /// PrinterService product name
        /// </summary>
        public const string ProductName = "PrinterService";

        /// <summary>
        /// Insight product name
        /// </summary>
        public const string ProductNameInsight = "Insight";

        /// <summary>
        /// Configuration file name
        /// </summary>
        public const string ConfigFileName = "config.json";

        /// <summary>
        /// Brisavia folder name, used as a root of PrinterDataPath and as such should not include
        /// '/' and generally only alpha-numeric characters.
        /// </summary>
        public const string BrisaviaFolderName = "Brisavia";
    }
}
