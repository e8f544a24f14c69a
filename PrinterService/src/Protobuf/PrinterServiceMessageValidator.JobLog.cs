namespace PrinterService.Protobuf
{
    using AlveRia.Protobuf;

    /// <summary>
    /// Validates messages that can be sent to and from the Printer Service over a network.
    /// Makes sure the optional fields are present where needed etc.
    /// </summary>
    public partial class PrinterServiceMessageValidator : MessageValidator<MessageType>
    {
        /// <summary>
        /// Validate the job log response message.
        /// </summary>
        /// <param name="message">the job log response message to validate</param>
        /// <returns>true if the message is present and has a file name</returns>
        public static bool ValidateJobLogResponse(dynamic message)
        {
            // The && short-circuits, so filename is never read on a null message. Because message
            // is dynamic, a message type with no filename member throws at run time instead of
            // returning false.
            return message != null && !string.IsNullOrEmpty(message.filename);
        }

        /// <summary>
        /// Validate the job detailed history file request message.
        /// </summary>
        /// <param name="message">the request message to validate</param>
        /// <returns>true if the message is present and has a printer id and a job detailed history id</returns>
        public static bool ValidateJobDetailedHistoryFileRequest(dynamic message)
        {
            // Both ids must be non-empty. The null check runs first, so the dynamic member lookups
            // only happen on a real message.
            return message != null && !string.IsNullOrEmpty(message.printer_id) && !string.IsNullOrEmpty(message.job_detailed_history_id);
        }
    }
}
