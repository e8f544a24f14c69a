using AlveRia.Protobuf;

namespace PrinterService.Protobuf
{
    // MessageValidator for the PrinterService.
    public partial class PrinterServiceMessageValidator : MessageValidator<MessageType>
    {
        // ValidateCheckIfLocallyConnectedRequest validates a request that asks whether an address is locally connected.
        public static bool ValidateCheckIfLocallyConnectedRequest(dynamic message)
        {
            // The && short-circuit keeps a null message from being dereferenced. Because the
            // message is dynamic, ip_address is looked up at runtime, and a message without that
            // member throws instead of returning false.
            return message != null && !string.IsNullOrEmpty(message.ip_address);
        }

        // ValidateCheckIfLocallyConnectedResponse validates the response for a local connection check
        public static bool ValidateCheckIfLocallyConnectedResponse(dynamic message)
        {
            return message != null;
        }
        static bool ValidatePrintJob(PrintJob job)
        {
            if (job == null)
            {
                return false;
            }

            return true;
        }

        static bool ValidatePrinterStatus(PrinterStatus status)
        {
            if (status == null)
            {
                return false;
            }

            // An empty state is rejected the same as a null one.
            if (string.IsNullOrEmpty(status.state))
            {
                return false;
            }

            // The current print job is optional, so a null job passes and only a job that is
            // present is validated.
            if (status.current_print_job != null && !ValidatePrintJob(status.current_print_job))
            {
                return false;
            }

            return true;
        }

        // ValidatePrinterStatusRequest validates a printer status request
        public static bool ValidatePrinterStatusRequest(dynamic message)
        {   
            return message != null && !string.IsNullOrEmpty(message.printer_id);
        }

        // ValidatePrinterStatusResponse validates the response for printer status
        public static bool ValidatePrinterStatusResponse(dynamic message)
        {
            // printer_status is bound at runtime, and a value that is not a PrinterStatus makes
            // the call throw rather than return false.
            return message != null && ValidatePrinterStatus(message.printer_status);
        }
    }
}
