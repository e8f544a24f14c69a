/*
 * Binds the generic tray-procedure controller to the VALMEMEX tray and slice-request specification
 * types and publishes its operations under api/valmemex/tray. Each action hides the base method of
 * the same name with new, adding the HTTP verb, route and concrete parameter types. It then
 * forwards straight to the base implementation.
 */
using System.Web.Http;
using ZaldeRio.Interfaces;
using ZaldeRio.Messages;
using TrayData;

namespace ZaldeRio.Controllers.VALMEMEX
{
    /// <summary>
    /// VALMEMEX
    /// </summary>
    [RoutePrefix("api/valmemex/tray")]
    public class ValmemexTrayProcedureController : TrayProcedureController<ValmemexTraySpecification, ValmemexSliceRequestSpecification>
    {
        /// <summary>
        /// VALMEMEX
        /// </summary>
        public ValmemexTrayProcedureController(IServiceWrapper<ValmemexTraySpecification, ValmemexSliceRequestSpecification> serviceWrapper)
            : base(serviceWrapper)
        {
        }

        [HttpPut]
        [Route("validate")]
        public new ValidateAndSliceResult TrayValidate([FromUri] string operationId, [FromBody] ValmemexTraySpecification description)
        {
            return base.TrayValidate(operationId, description);
        }

        [HttpPost]
        [Route("AutoPlacement")]
        public new AutoPlacementResult AutoPlacement([FromUri] string operationId, [FromBody] ValmemexTraySpecification description)
        {
            return base.AutoPlacement(operationId, description);
        }

        /// <summary>
        /// The body is bound as ValmemexSliceRequest and passed to the base Slice unchanged.
        /// </summary>
        [HttpPost]
        [Route("Slice")]
        public new ValidateAndSliceResult Slice([FromUri] string operationId, [FromBody] ValmemexSliceRequest sliceInfo)
        {
            return base.Slice(operationId, sliceInfo);
        }

        /// <summary>
        /// Without binding attributes, Web API reads the string parameters operationId and
        /// pathToSave from the URI and the complex description from the request body.
        /// </summary>
        [HttpPut]
        [Route("PackTray")]
        public new bool PackTray(string operationId, ValmemexTraySpecification description, string pathToSave)
        {
            return base.PackTray(operationId, description, pathToSave);
        }

        [HttpPut]
        [Route("PackTrayAsOriginScene")]
        public new bool PackTrayAsOriginScene(string operationId, ValmemexTraySpecification description, string pathToSave)
        {
            return base.PackTrayAsOriginScene(operationId, description, pathToSave);
        }

    }
}
