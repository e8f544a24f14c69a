/*
 * Exposes print-job operations of the origin cloud over HTTP under api/origin/printjobs. Each
 * action forwards the base controller's AccessToken to the injected IOriginPrintJobService and
 * turns the service result into an HTTP response. Update and job lookup treat a null result as
 * failure. Estimate and report inspect IsSuccess and the attached Errors instead. Every failure
 * the actions themselves detect is answered with a 500-class response.
 */
using ZaldeRio.Filters;
using ZaldeRio.Interfaces;
using ZaldeRio.Models;
using ZaldeRio.Models.Origin;
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Web.Http;
using Newtonsoft.Json;

namespace ZaldeRio.Controllers
{
    [RoutePrefix("api/origin/printjobs")]
    public class OriginPrintJobController : BaseOriginCloudApiController
    {
        /// <summary>
        /// Set once in the constructor, which rejects null, so the actions never need to test it.
        /// </summary>
        private readonly IOriginPrintJobService _originPrintJobService;

        #region Construction
        public OriginPrintJobController(IOriginPrintJobService originPrintJobService)
        {
            _originPrintJobService = originPrintJobService ?? throw new ArgumentNullException(nameof(originPrintJobService));
        }
        #endregion

        [HttpPut]
        [Route("")]
        public async Task<IHttpActionResult> UpdatePrintJob([FromUri]string printJobId, [FromBody]MaterialOverride spec)
        {
            // The service result is the only failure signal here. A non-null wrapper is returned
            // whole, including whatever status it carries, and null becomes a bare 500.
            var response = await _originPrintJobService.UpdatePrintJob(AccessToken, printJobId, spec);
            if (response != null)
            {
                return Ok(new ResponseContentResult<GenericAPIResponse<object>>(response));
            }

            return InternalServerError();
        }

        [HttpGet]
        [Route("")]
        public async Task<IHttpActionResult> GetJob([FromUri]string jobId)
        {
            var response = await _originPrintJobService.GetJob(AccessToken, jobId);
            if (response != null)
            {
                // Only the Data payload reaches the client; the wrapper around it is dropped.
                return Ok(new ResponseContentResult<Job>(response.Data));
            }

            return InternalServerError();
        }

        [HttpPost]
        [Route("estimate")]
        [ValidateModel]
        public async Task<IHttpActionResult> Estimate([FromBody] EstimateJobPrintTimeRequest printData)
        {
            var estimationResult = await _originPrintJobService.GetPrintEstimationAsync(printData, AccessToken);
            if (estimationResult.IsSuccess)
            {
                return Ok(new ResponseContentResult<EstimateJobPrintTime>(estimationResult.Data));
            }

            // A positive ErrorCode yields a 500 whose JSON body holds the code and message and
            // whose reason phrase is the message. A code of zero or below falls through to a plain
            // 500 that wraps the message in an exception.
            if (estimationResult.Errors.ErrorCode > 0)
            {
                return ResponseMessage(new HttpResponseMessage(HttpStatusCode.InternalServerError)
                {
                    Content = new StringContent(JsonConvert.SerializeObject(new { ErrorCode = estimationResult.Errors.ErrorCode, ErrorMessage = estimationResult.Errors.Message }), Encoding.UTF8, "application/json")
                    ,ReasonPhrase = estimationResult.Errors.Message
                });
            }

            return InternalServerError(new Exception(estimationResult.Errors.Message));
        }

        /// <summary>
        /// Neither parameter has a binding attribute, so as simple strings Web API binds them from
        /// the query string.
        /// </summary>
        [HttpPost]
        [Route("report")]
        public async Task<IHttpActionResult> Report(string printId, string filePathToSave)
        {
            // A reported failure and an exception thrown by the service both become a 500. On
            // success the client gets only true, not the report itself.
            try
            {
                var response = await _originPrintJobService.GetPrintJobReport(AccessToken, printId, filePathToSave);
                if (!response.IsSuccess)
                {
                    return InternalServerError(new Exception(response.Errors.Message));
                }
            }
            catch(Exception ex)
            {
                return InternalServerError(ex);
            }

            return Ok(true);
        }
    }
}
