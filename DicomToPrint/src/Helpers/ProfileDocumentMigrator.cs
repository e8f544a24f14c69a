namespace DicomToPrint.Helpers
{
    /// <summary>Tells which schema versions of a profiles document this build can read.</summary>
    public static class ProfileDocumentMigrator
    {
        /// <summary>The version this build reads and writes.</summary>
        public const int CurrentSchemaVersion = 1;

        public static bool IsSupported(int schemaVersion) => schemaVersion >= 1 && schemaVersion <= CurrentSchemaVersion;

        public static bool IsNewerThanSupported(int schemaVersion) => schemaVersion > CurrentSchemaVersion;
    }
}
