/*
 * Static checks report whether submit-print-job messages and printer records carry their required
 * fields, returning false on a null message or a null or empty required string. Messages are read
 * through dynamic, so member names are resolved only at runtime.
 */
using AlveRia.Protobuf;

namespace PrinterService.Protobuf
{
    public partial class PrinterServiceMessageValidator : MessageValidator<MessageType>
    {
        public static bool ValidateSubmitPrintJobRequest(dynamic message)
        {
            if (message == null)
                return false;

            // A null printer_id is rejected just like an empty one.
            if (string.IsNullOrEmpty(message.printer_id))
                return false;

            if (string.IsNullOrEmpty(message.filename))
                return false;

            return true;
        }

        public static bool ValidateSubmitPrintJobResponse(dynamic message)
        {
            // The && short-circuits, so print_job is read only from a non-null message.
            return message != null && ValidatePrintJob(message.print_job);
        }

        private static bool ValidatePrinter(Printer printer)
        {
            if (printer == null)
            {
                return false;
            }

            // All three fields are required; any one null or empty rejects the printer.
            if (string.IsNullOrEmpty(printer.id) || string.IsNullOrEmpty(printer.ip_address) || string.IsNullOrEmpty(printer.name))
            {
                return false;
            }

            return true;
        }

        private static bool ValidateSendFirmwareFileRequest(dynamic message)
        {
            if (message == null)
                return false;

            if (string.IsNullOrEmpty(message.printer_id))
                return false;

            return true;
        }
    }
}
