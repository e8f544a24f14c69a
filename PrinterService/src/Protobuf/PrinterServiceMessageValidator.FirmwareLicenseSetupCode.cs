/*
 * Checks firmware, license and setup-code messages, each passed as a dynamic object, and rejects a
 * null message. Responses pass only when their printer status also validates, and requests pass
 * only when they carry a non-empty printer_id.
 */
using AlveRia.Protobuf;
using Newtonsoft.Json;
using NLog;
using System.Linq.Expressions;

namespace PrinterService.Protobuf
{
    public partial class PrinterServiceMessageValidator : MessageValidator<MessageType>
    {
        private static bool ValidateSendFirmwareFileResponse(dynamic message)
        {
            // The short-circuit && means printer_status is never read when the message is null.
            return (null != message) && (ValidatePrinterStatus(message.printer_status));
        }

        private static bool ValidateSendLicenseFileRequest(dynamic message)
        {
            if (!(null != message))
            {
                return false;
            }
            // A null or empty string ("") printer_id both fail.
            if ((string.IsNullOrEmpty(message.printer_id)))
            {
                return false;
            }
            return true;
        }

        private static bool ValidateSendLicenseFileResponse(dynamic message)
        {
            return (null != message) && (ValidatePrinterStatus(message.printer_status));
        }

        private static bool ValidateSendSetupCodeRequest(dynamic message)
        {
            if (!(null != message))
            {
                return false;
            }
            if ((string.IsNullOrEmpty(message.printer_id)))
            {
                return false;
            }
            return true;
        }
    }
}
