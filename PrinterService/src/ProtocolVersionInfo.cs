/*
 * Holds the protocol version as a compile-time string constant.
 */
namespace PrinterService
{
    internal class ProtocolVersionInfo
    {
        /// <summary>
        /// As a const, this value is compiled into every referencing assembly.
        /// </summary>
        public const string ProtocolVersion = "16";
    }
}
