/*
 * A UserException subclass, which makes it an IUserException, carrying a message and optionally
 * the exception that led to it.
 */
namespace PrinterService.Exceptions
{
    public class PrinterNotInUpgradeStateException : UserException
    {
        public PrinterNotInUpgradeStateException(string message) : base(message)
        {
        }

        public PrinterNotInUpgradeStateException(string message, System.Exception inner) : base(message, inner)
        {
        }
    }
}
