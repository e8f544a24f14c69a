/*
 * A UserException subtype, and therefore an IUserException, that only adds constructors taking a
 * message and an optional inner exception.
 */
namespace PrinterService.Exceptions
{
    public class PrinterNotInLicenseModeException : UserException
    {
        public PrinterNotInLicenseModeException(string message) : base(message)
        {
        }

        public PrinterNotInLicenseModeException(string message, System.Exception inner) : base(message, inner)
        {
        }
    }
}
