namespace PrinterService.Exceptions
{
    /// <summary>
    /// The printer needs to be in a neutral state to run setup
    /// </summary>
    public class PrinterNotInNeutralStateException : UserException
    {
        /// <summary>
        /// Derives from UserException, so the message is meant for the user and must stay readable
        /// to them.
        /// </summary>
        public PrinterNotInNeutralStateException(string message) : base(message)
        {
        }

        public PrinterNotInNeutralStateException(string message, System.Exception inner) : base(message, inner)
        {
        }
    }
}
