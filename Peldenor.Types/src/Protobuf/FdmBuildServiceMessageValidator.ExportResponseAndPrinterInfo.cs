/*
 * Checks export, materials, printer-family and printer-type-info messages before use, returning a
 * yes/no result rather than throwing for a null message. Members are resolved at runtime through
 * dynamic binding.
 */
using Telnedex.Model;

namespace Peldenor.Types.Protobuf
{
    public partial class FdmBuildServiceMessageValidator : AlveRia.Protobuf.MessageValidator<MessageType>
    {
        public static bool ValidateExportSimulationDataResponse(dynamic message)
        {
            // The && short-circuits, so outputFile is never read when message is null.
            return message != null && message.outputFile != null;
        }

        public static bool ValidateGetAllMaterialsJsonRequest(dynamic message)
        {
            if (message == null)
            {
                return false;
            }

            // Null, empty or whitespace-only paths all fail, so "  " returns false.
            if (string.IsNullOrWhiteSpace(message.jsonPath))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Accepts any message, null included.
        /// </summary>
        public static bool ValidateGetAllMaterialsJsonResponse(dynamic message)
        {
            return true;
        }

        public static bool ValidatePrinterFamiliesJsonRequest(dynamic message)
        {
            if (message == null)
            {
                return false;
            }

            if (string.IsNullOrWhiteSpace(message.jsonPath))
            {
                return false;
            }

            return true;
        }

        public static bool ValidatePrinterFamiliesJsonResponse(dynamic message)
        {
            return true;
        }

        /// <summary>
        /// Only null is rejected; no fields are inspected.
        /// </summary>
        public static bool ValidateGetPrinterTypeInfoRequest(dynamic message)
        {
            return message != null;
        }

        public static bool ValidateGetPrinterTypeInfoResponse(dynamic message)
        {
            return message != null;
        }
    }
}
