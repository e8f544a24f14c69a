/*
 * Null-checking validators for print-history and setup-code messages, each returning false as soon
 * as a required field is absent.
 */
namespace PrinterService.Protobuf {
    public partial class PrinterServiceMessageValidator:AlveRia.Protobuf.MessageValidator<MessageType> {
        private static bool ValidateSendSetupCodeResponse(dynamic message) {
            return message!=null&&ValidatePrinterStatus(message.printer_status);
        }
        public static bool ValidatePrintHistoryRequest(dynamic message) {
            return message!=null&&!string.IsNullOrEmpty(message.printer_id);
        }
        public static bool ValidatePrintHistoryResponse(dynamic message) {
            // A null message yields null history, so the check fails before any member is read.
            var history=message!=null?message.history:null;
            return history!=null&&ValidatePrinterHistory(history);
        }
        static bool ValidatePrinterHistory(PrinterHistory history) {
            // Only null is rejected, so empty jobs still pass.
            return history.watermark!=null&&history.jobs!=null;
        }
    }
}
