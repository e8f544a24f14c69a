namespace PrinterService.Exceptions
{
    /**
     * The file listed in the job does not exist.
     */
    public class PrintFileNotFoundException : UserException
    {
        /// <summary>
        /// Derives from UserException, so a missing job file is reported to the user.
        /// </summary>
        public PrintFileNotFoundException(string message) : base(message)
        {
        }

        public PrintFileNotFoundException(string message, System.Exception inner) : base(message, inner)
        {
        }
    }
}
