/*
 * Exposes support-generation operations over HTTP by forwarding each request to an injected
 * ISupportServiceWrapper and returning its result object unchanged as the response body. Every
 * action pairs an operationId with a tray description and request data unpacked from the body. The
 * controller adds no validation, logging or error mapping of its own.
 */
using ZaldeRio.Interfaces;
using ZaldeRio.Messages;
using System;
using System.Web.Http;
using TrayData;

namespace ZaldeRio.Controllers.VALMEMEX
{

    /// <summary>
    /// APIs for providing support generation methods
    /// </summary>
    [RoutePrefix("api/support")]
    public class SupportProcedureController : ApiController
    {
        private readonly ISupportServiceWrapper serviceWrapper;

        /// <summary>
        /// SupportProcedureController
        /// </summary>
        public SupportProcedureController(ISupportServiceWrapper serviceWrapper)
        {
            // Rejecting a null wrapper at construction means every action below can call it
            // without a null check.
            if (serviceWrapper == null)
            {
                throw new ArgumentNullException(nameof(serviceWrapper));
            }

            this.serviceWrapper = serviceWrapper;
        }

        /// <summary>
        /// Unlike the other actions, operationId comes from the route segment rather than the query
        /// string. The body's Description and ReqData are split out and passed as separate
        /// arguments.
        /// </summary>
        [HttpPost]
        [Route("auto/{operationId}")]
        public DentalComboResults DentalAutoFlow([FromBody]IComboReqData<Description> comboInfo, string operationId)
        {
            return serviceWrapper.DentalAutoFlow(operationId, comboInfo.Description, comboInfo.ReqData);
        }

        [HttpPost]
        [Route("supportStruct")]
        public SupportGenerationResult SupportStruct([FromUri] string operationId, [FromBody] ISupportPointInfo<Description> supportInfo)
        {
            return serviceWrapper.GetSupportStruct(operationId, supportInfo.Description, supportInfo.ReqData);
        }

        [HttpPost]
        [Route("GetAnchorPoints")]
        public AnchorPointsResult GetAnchorPoints([FromUri] string operationId, [FromBody] IAnchorPointInfo<Description> anchorPointInfo)
        {
            return serviceWrapper.GetAnchorPoints(operationId, anchorPointInfo.Description, anchorPointInfo.ReqData);
        }

        /// <summary>
        /// Registered as PUT while the other support actions use POST, so clients must send this
        /// verb.
        /// </summary>
        [HttpPut]
        [Route("AutoRotation")]
        public AutoPlacementResult AutoRotation([FromUri] string operationId, [FromBody] IAutoRotationInfo<Description> info)
        {
            return serviceWrapper.AutoRotation(operationId, info.Description, info.ReqData);
        }

        /// <summary>
        /// Raft, brim and skirt share IFoundationInfo, which names its parts TrayDescription and
        /// RequestData. Its second type argument fixes which request shape the body is bound to for
        /// each route.
        /// </summary>
        [HttpPost]
        [Route("raft")]
        public CreateRaftResult CreateRaft([FromUri] string operationId, [FromBody] IFoundationInfo<Description, CreateRaftRequest> supportInfo)
        {
            return serviceWrapper.CreateRaft(operationId, supportInfo.TrayDescription, supportInfo.RequestData);
        }

        [HttpPost]
        [Route("brim")]
        public CreateBrimResult CreateBrim([FromUri] string operationId, [FromBody] IFoundationInfo<Description, CreateBrimRequest> supportInfo)
        {
            return serviceWrapper.CreateBrim(operationId, supportInfo.TrayDescription, supportInfo.RequestData);
        }

        [HttpPost]
        [Route("skirt")]
        public CreateSkirtResult CreateSkirt([FromUri] string operationId, [FromBody] IFoundationInfo<Description, CreateSkirtRequest> supportInfo)
        {
            return serviceWrapper.CreateSkirt(operationId, supportInfo.TrayDescription, supportInfo.RequestData);
        }
    }
}
