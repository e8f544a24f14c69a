/*
 * Checks that a message is non-null and that its one required string field is neither null nor
 * empty, with each field bound at runtime through dynamic.
 */
using AlveRia.Protobuf;

namespace PrinterService.Protobuf
{
    public partial class PrinterServiceMessageValidator : MessageValidator<MessageType>
    {
        public static bool ValidateJobDetailedHistoryFileResponse(dynamic message)
        {
            // The && short-circuits, so the field is read only when the message is non-null.
            return message != null && !string.IsNullOrEmpty(message.filename);
        }

        public static bool ValidateCameraImageRequest(dynamic message)
        {
            return message != null && !string.IsNullOrEmpty(message.printer_id);
        }

        public static bool ValidateCameraImageResponse(dynamic message)
        {
            return message != null && !string.IsNullOrEmpty(message.image_filepath);
        }
    }
}
