namespace BootstrapperApp
{
    /// <summary>
    /// MSI and installer result codes shown in the error screen.
    /// </summary>
    public static class MsiErrorCodes
    {
        public enum Reason
        {
            /// <summary>
            /// Values up to 1638 are standard Windows Installer codes, while 4000 and up are this
            /// installer's own.
            /// </summary>
            IncompatibleOperatingSystem     = 1259,
            GenericFailure                  = 1603, // a fatal error occurred during installation

            IncompatibleVersionInstalled    = 1638, // another version of this product is already installed
            HardwareNotSupported            = 1633, // this installation package is not supported on this platform
            /// <summary>
            /// Codes from 4000 are defined here and must not collide with standard MSI codes.
            /// </summary>
            IncompatibleProductInstalled    = 4000, // custom failure code
            UacCancelledByUser              = 4001, // UAC cancelled by user
            MissingDotNet462                = 4002, // .NET 4.6.2 is missing
        }
    }
}
