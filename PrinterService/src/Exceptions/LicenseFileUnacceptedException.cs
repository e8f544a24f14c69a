/*
 * Belongs to the UserException family and so implements IUserException; it adds nothing beyond a
 * message and an optional inner exception.
 */
namespace PrinterService.Exceptions
{
    public class LicenseFileUnacceptedException : UserException
    {
        public LicenseFileUnacceptedException(string message) : base(message)
        {
        }

        public LicenseFileUnacceptedException(string message, System.Exception inner) : base(message, inner)
        {
        }
    }
}
