/*
 * Static checks decide whether dynamically typed messages are acceptable, rejecting a null message
 * first through short-circuiting.
 */
#pragma warning disable 1591, 0612, 3021

namespace PrinterService.Protobuf {
#region Messages
    public partial class PrinterServiceMessageValidator : AlveRia.Protobuf.MessageValidator<MessageType> {
        public static bool ValidateAuthenticateResponse(dynamic message) {
            // The two comparisons pass only a result that equals a boolean at runtime, so a null
            // result fails.
            return message != null && (message.result == true || message.result == false);
        }

        public static bool ValidateError(dynamic message) {
            // A null or empty error text fails.
            return message != null && !string.IsNullOrEmpty(message.error_message);
        }

        public static bool ValidateGetPrintersRequest(dynamic message) {
            return message != null;
        }
    }
#endregion
}
