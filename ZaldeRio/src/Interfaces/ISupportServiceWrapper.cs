/*
 * Support operations on a TrayData Description: anchor points, support generation, a combined
 * dental flow, auto rotation, and raft, brim and skirt creation. Each call takes an operationId
 * that CancelOperation can later receive.
 */
using ZaldeRio.Messages;
using TrayData;

namespace ZaldeRio.Interfaces
{
    public interface ISupportServiceWrapper
    {
        AnchorPointsResult GetAnchorPoints(string operationId, Description trayDescription, AnchorReqData ReqData);

        SupportGenerationResult GetSupportStruct(string operationId, Description trayDescription, SupportReqData ReqData);

        DentalComboResults DentalAutoFlow(string operationId, Description trayDescription, ComboReqData comboReqData);

        /// <summary>
        /// Returns AutoPlacementResult, the same result type as IServiceWrapper.AutoPlacement.
        /// </summary>
        AutoPlacementResult AutoRotation(string operationId, Description trayDescription, AutoRotationData rotationData);

        CreateRaftResult CreateRaft(string operationId, Description trayDescription, CreateRaftRequest ReqData);

        CreateBrimResult CreateBrim(string operationId, Description trayDescription, CreateBrimRequest ReqData);

        CreateSkirtResult CreateSkirt(string operationId, Description trayDescription, CreateSkirtRequest requestData);

        bool CancelOperation(string operationId);
    }
}
