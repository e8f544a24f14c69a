/*
 * Checks multi-camera image messages: a request needs a non-empty printer_id, and a response needs
 * at least one non-empty image path.
 */
using System;

namespace PrinterService.Protobuf
{
    public partial class PrinterServiceMessageValidator :
        AlveRia.Protobuf.MessageValidator<MessageType>
    {
        public static bool ValidateMultiCameraImageRequest(dynamic message)
        {
            // The null check short-circuits before the member lookup, which is bound only at run
            // time because the message is dynamic.
            return message != null
            && !String.IsNullOrEmpty(message.printer_id);
        }

        public static bool ValidateMultiCameraImageResponse(dynamic message)
        {
            // A response with an empty image_filepath1 but a set image_filepath2 still passes.
            return message != null
            && (!String.IsNullOrEmpty(message.image_filepath1) ||
                !String.IsNullOrEmpty(message.image_filepath2));
        }
    }
}
