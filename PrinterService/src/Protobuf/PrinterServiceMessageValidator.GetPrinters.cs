/*
 * Static checks on dynamically typed printer-service messages, each returning false for a null
 * message or a missing required field; the printer list check passes each entry to
 * ValidatePrinter.
 */
using AlveRia.Protobuf;

namespace PrinterService.Protobuf
{
    public partial class PrinterServiceMessageValidator : MessageValidator<MessageType>
    {
        public static bool ValidateGetPrintersResponse(dynamic message){
            if (message == null || message.printers == null) {
                return false;
            }

            // An empty printers list passes because the loop never runs, and the first failing
            // printer ends the check.
            foreach (var printer in message.printers) {
                if (!ValidatePrinter(printer)) {
                    return false;
                }
            }

            return true;
        }
        public static bool ValidateProtocolVersionResponse(dynamic message){
            // An empty version string is rejected just like a null one.
            return (message != null) && (!string.IsNullOrEmpty(message.protocol_version));
        }
        public static bool ValidateJobLogRequest(dynamic message){
            return (message != null) && (!string.IsNullOrEmpty(message.printer_id));
        }
    }
}
