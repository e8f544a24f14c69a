/*
 * String codes for an unreachable host, a silent port or a timeout; note that NOTHING_ON_PORT
 * holds "PORT_NOT_RESPONDING".
 */
namespace PrinterService
{
    public static class UserErrorCodes
    {
        public const string IP_NOT_REACHABLE = "IP_NOT_REACHABLE";
        public const string NOTHING_ON_PORT = "PORT_NOT_RESPONDING";
        public const string TIMEOUT = "TIMEOUT";
    }
}
