/*
 * Checks that job image requests and responses carry their required text fields, returning false
 * for a null message or any null or empty field.
 */
using NLog;

namespace PrinterService.Protobuf
{
  public partial class PrinterServiceMessageValidator : AlveRia.Protobuf.MessageValidator<MessageType>
  {
    public static bool ValidateJobImageRequest(dynamic message)
    {
      // The null check short-circuits before the dynamic field reads, which bind at runtime.
      return (message != null &&
        !string.IsNullOrEmpty(message.printer_id) &&
        !string.IsNullOrEmpty(message.job_id));
    }

    public static bool ValidateJobImageResponse(dynamic message)
    {
      return (message != null &&
        !string.IsNullOrEmpty(message.image_filepath));
    }
  }
}
