/*
 * Rejects a neutral printer firmware send request unless it exists and has both a non-empty
 * printer IP address and filename.
 */
using AlveRia.Protobuf;

namespace PrinterService.Protobuf
{
	public partial class PrinterServiceMessageValidator : MessageValidator<MessageType>
	{
		private static bool ValidateSendNeutralPrinterFirmwareFileRequest(dynamic message)
		{
			if (message == null)
				return false;

			// Null and empty strings both fail the check.
			if (string.IsNullOrEmpty(message.printer_ip_address))
				return false;

			if (string.IsNullOrEmpty(message.filename))
				return false;

			return true;
		}
	}
}
