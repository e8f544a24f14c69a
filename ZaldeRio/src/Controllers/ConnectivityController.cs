/*
 * Web API controller under the Connectivity route prefix that offers a readiness probe and a
 * shutdown request broadcast through a static event. It routes cancellation of a running operation
 * to the Origin, VALMEMEX or support-generation service wrapper by initiator, and registers a
 * client connection with the environment service.
 */
using ZaldeRio.Common;
using System;
using System.Web.Http;
using ZaldeRio.Interfaces;
using ZaldeRio.Models;
using TrayData;

namespace ZaldeRio.Controllers
{
    [RoutePrefix("Connectivity")]
    public class ConnectivityController : ApiController
    {
        public delegate void ExitRequestedEventHandler();

        /// <summary>
        /// Static, so one subscriber list is shared by every controller instance; invoking it with
        /// no subscribers does nothing.
        /// </summary>
        public static event ExitRequestedEventHandler ExitRequested;
        
        private const string SVC_READY = @"OK";
        private readonly IServiceWrapper<OriginTraySpecification, OriginSliceRequestSpecification> _zaldeRioWrapper;
        private readonly IServiceWrapper<ValmemexTraySpecification, ValmemexSliceRequestSpecification> _valmemexServiceWrapper;
        private readonly ISupportServiceWrapper _supportServiceWrapper;
        private readonly IEnvironmentService _environmentService;

        /// <summary>
        /// All four dependencies are required; a null one throws ArgumentNullException when the
        /// controller is built.
        /// </summary>
        public ConnectivityController(
            IServiceWrapper<OriginTraySpecification, OriginSliceRequestSpecification> zaldeRioWrapper,
            IServiceWrapper<ValmemexTraySpecification, ValmemexSliceRequestSpecification> valmemexServiceWrapper,
            ISupportServiceWrapper supportServiceWrapper,
            IEnvironmentService environmentService)
        {
            _zaldeRioWrapper = zaldeRioWrapper ?? throw new ArgumentNullException(nameof(zaldeRioWrapper));
            _valmemexServiceWrapper = valmemexServiceWrapper ?? throw new ArgumentNullException(nameof(valmemexServiceWrapper));
            _supportServiceWrapper = supportServiceWrapper ?? throw new ArgumentNullException(nameof(supportServiceWrapper));
            _environmentService = environmentService ?? throw new ArgumentNullException(nameof(environmentService));
        }

        [HttpGet]
        public string GetIsReady()
        {
            // The fixed "OK" is the only output; no dependency is checked.
            return SVC_READY;
        }

        [HttpPut]
        public void AskApiToReleaseResources()
        {
            ExitRequested?.Invoke();
        }

        [HttpGet]
        [Route("{initiator}/CancelOperation/{operationId}")]
        public bool CancelOperation(string initiator, string operationId)
        {
            // The initiator segment of Connectivity/{initiator}/CancelOperation/{operationId} is
            // mapped to a plugin enum, and each known plugin returns its own wrapper's cancel
            // result.
            var inputPlugin = RouteMapper.GetOperationInitiatorPlugin(initiator);

            switch (inputPlugin)
            {
                case OperationInitiatorPlugin.Origin:
                    return _zaldeRioWrapper.CancelOperation(operationId);
                case OperationInitiatorPlugin.VALMEMEX:
                    return _valmemexServiceWrapper.CancelOperation(operationId);
                case OperationInitiatorPlugin.SupportGeneration:
                    return _supportServiceWrapper.CancelOperation(operationId);
                default:
                    // Any other mapped value throws rather than reporting false.
                    throw new ArgumentException("Unknown operation initiator.");
            }
        }

        [HttpPost]
        [Route("connect")]
        public IHttpActionResult Connect([FromBody] ConnectivityModel connectivity)
        {
            // The body is passed through unchecked, so a request with no body reaches
            // AddConnection as null.
            _environmentService.AddConnection(connectivity);

            return Ok();
        }
    }
}
