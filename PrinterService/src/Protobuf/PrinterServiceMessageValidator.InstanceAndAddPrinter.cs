/*
 * Validates printer-service messages through one shared instance and static checks that reject
 * null messages or empty required strings, with the add-printer response check delegating to
 * ValidatePrinter.
 */
using AlveRia;
using AlveRia.Protobuf;

namespace PrinterService.Protobuf
{
    public partial class PrinterServiceMessageValidator : MessageValidator<MessageType>
    {
        /// <summary>
        /// Created once when the type initializes, so every caller of Instance gets the same
        /// object.
        /// </summary>
        static readonly PrinterServiceMessageValidator instance = new PrinterServiceMessageValidator();
        public static PrinterServiceMessageValidator Instance
        {
            get { return instance; }
        }

        #region Message validators
        public static bool ValidateAddPrinterRequest(dynamic message)
        {
            if (message == null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(message.printer_ip_address))
            {
                return false;
            }
            return true;
        }

        public static bool ValidateAddPrinterResponse(dynamic message)
        {
            bool valid = true && message != null;

            // Short-circuiting matters here: a null message leaves valid false, so message.printer
            // is never read.
            valid = valid && ValidatePrinter(message.printer);
            return valid;
        }

        public static bool ValidateAuthenticateRequest(dynamic message)
        {
            bool valid = true && message != null;

            // A null message likewise stops here before printer_id is read.
            valid = valid && !string.IsNullOrEmpty(message.printer_id);

            return valid;
        }

        #endregion
    }
}
