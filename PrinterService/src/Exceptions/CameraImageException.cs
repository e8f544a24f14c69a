/*
 * An exception in the UserException family that carries a message and, optionally, an inner
 * exception.
 */
namespace PrinterService.Exceptions
{
    public class CameraImageException : UserException
    {
        public CameraImageException(string message) : base(message)
        {
        }

        public CameraImageException(string message, System.Exception inner) : base(message, inner)
        {
        }
    }
}
