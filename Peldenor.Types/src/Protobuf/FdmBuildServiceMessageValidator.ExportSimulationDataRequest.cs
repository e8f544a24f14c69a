/*
 * Checks an export-simulation-data request field by field and returns false at the first failed
 * check, or true only when all checks pass. The message is dynamic, so its members are resolved at
 * runtime.
 */
using AlveRia.Protobuf;
using Telnedex.Model;

namespace Peldenor.Types.Protobuf
{
    public partial class FdmBuildServiceMessageValidator : MessageValidator<MessageType>
    {
        public static bool ValidateExportSimulationDataRequest(dynamic message)
        {
            if (message == null)
            {
                return false;
            }

            // An empty placement list is rejected before any placement is examined.
            if (message.placementInfos.Count == 0)
            {
                return false;
            }

            if (message.printerType == null)
            {
                return false;
            }

            // Each element is cast to PlacementInfo and must be non-null with a non-blank CMB file
            // path.
            foreach (PlacementInfo placement in message.placementInfos)
            {
                if (placement == null || string.IsNullOrWhiteSpace(placement.cmbFilePath))
                {
                    return false;
                }
            }

            if (message.partGutter < 0)
            {
                return false;
            }

            if (message.outputMajorVersion < 0)
            {
                return false;
            }

            // The minor version must also be non-negative, so 2.-1 is rejected while 2.0 passes.
            if (message.outputMajorVersion >= 0 && message.outputMinorVersion < 0)
            {
                return false;
            }

            if (message.simulationInfo == null)
            {
                return false;
            }

            // A whitespace-only output file name counts as blank.
            if (string.IsNullOrWhiteSpace(message.simulationInfo.outputFile))
            {
                return false;
            }

            return true;
        }
    }
}
