/*
 * Exposes the Origin tray operations over HTTP under api/origin/tray: validation, automatic
 * placement, slicing and packing a tray to a file path. Each action passes its arguments unchanged
 * to the same-named method of the generic TrayProcedureController base, fixed to the Origin tray
 * and slice types, and returns that method's result.
 */
namespace ZaldeRio.Controllers.Origin
{
    using ZaldeRio.Filters;
    using ZaldeRio.Messages;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Web;
    using System.Web.Http;
    using TrayData;

    using Interfaces;
    using Models;

    [RoutePrefix("api/origin/tray")]
    public class OriginTrayProcedureController : TrayProcedureController<OriginTraySpecification, OriginSliceRequestSpecification>
    {
        public OriginTrayProcedureController(IServiceWrapper<OriginTraySpecification, OriginSliceRequestSpecification> serviceWrapper) 
            : base(serviceWrapper)
        {
        }

        /// <summary>
        /// Routes are relative to the prefix, so this action answers PUT api/origin/tray/validate
        /// with operationId in the query string and the tray in the body.
        /// </summary>
        [HttpPut]
        [Route("validate")]
        public ValidateAndSliceResult TrayValidate([FromUri]string operationId, [FromBody] OriginTraySpecification description)
        {
            return base.TrayValidate(operationId, description);
        }

        [HttpPost]
        [Route("AutoPlacement")]
        public AutoPlacementResult AutoPlacement([FromUri]string operationId, [FromBody] OriginTraySpecification description)
        {
            return base.AutoPlacement(operationId, description);
        }

        [HttpPost]
        [Route("Slice")]
        public ValidateAndSliceResult Slice([FromUri]string operationId, [FromBody] OriginSliceRequest sliceInfo)
        {
            return base.Slice(operationId, sliceInfo);
        }

        /// <summary>
        /// With no FromUri or FromBody here, Web API binds the simple strings operationId and
        /// pathToSave from the query string and the complex description from the body.
        /// </summary>
        [HttpPut]
        [Route("PackTray")]
        public bool PackTray(string operationId, OriginTraySpecification description, string pathToSave)
        {
            return base.PackTray(operationId, description, pathToSave);
        }

        [HttpPut]
        [Route("PackTrayAsOriginScene")]
        public bool PackTrayAsOriginScene(string operationId, OriginTraySpecification description, string pathToSave)
        {
            return base.PackTrayAsOriginScene(operationId, description, pathToSave);
        }
    }
}
