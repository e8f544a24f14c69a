/*
 * A UserException whose message is always the fixed text "No available drivers".
 */
namespace PrinterService.Exceptions
{
    public class NoAvailableDriversException : UserException
    {
        public NoAvailableDriversException() : base("No available drivers")
        {
        }
    }
}
