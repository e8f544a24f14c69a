/*
 * Generic contract for validating, slicing, auto-placing and saving a tray, typed by the tray
 * description and slice request types. Every call carries an operationId, and CancelOperation
 * takes that same id to cancel the operation.
 */
using ZaldeRio.Messages;

namespace ZaldeRio.Interfaces
{
    public interface IServiceWrapper<TrayDescriptionType, SliceRequestSpecificationType>
    {
        ValidateAndSliceResult Validate(string operationId, TrayDescriptionType trayDescription);

        ValidateAndSliceResult Slice(string operationId, TrayDescriptionType trayDescription, SliceRequestSpecificationType ReqData);

        AutoPlacementResult AutoPlacement(string operationId, TrayDescriptionType trayDescription);

        /// <summary>
        /// Both save methods take a target path and report the outcome only as a bool.
        /// </summary>
        bool SaveAsUnifiedSTL(string operationId, TrayDescriptionType trayDescription, string pathToSave);

        bool SaveAsOriginScene(string operationId, TrayDescriptionType trayDescription, string pathToSave);

        bool CancelOperation(string operationId);
    }
}
