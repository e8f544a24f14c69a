namespace FDMStatusTypes.StatusParsing
{
    /// <summary>
    /// Status return value when parsing a connected device status file.
    /// </summary>
    public enum StsFileStatus
    {
        /// <summary>
        /// All OK
        /// </summary>
        Success,

        /// <summary>
        /// Device reports that is it disconnected.
        /// </summary>
        Disconnected,

        /// <summary>
        /// There was an error while parsing the status file.
        /// </summary>
        ParsingError,

        /// <summary>
        /// The comm-server client's name for ParsingError.
        /// </summary>
        GarbledOrInvalid = ParsingError,
    }
}
