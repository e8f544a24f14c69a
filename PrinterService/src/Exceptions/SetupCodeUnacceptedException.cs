/*
 * Derives from System.Exception rather than UserException, so it is not an IUserException; it
 * holds a message and optional cause.
 */
namespace PrinterService.Exceptions
{
    public class SetupCodeUnacceptedException : System.Exception
    {
        public SetupCodeUnacceptedException(string message) : base(message)
        {
        }

        public SetupCodeUnacceptedException(string message, System.Exception inner) : base(message, inner)
        {
        }
    }
}
