/*
 * Base for Web API controllers that reads the caller's connectivity issuer and user id from
 * request headers when the controller is initialized. It also offers helpers that turn a failed
 * GenericAPIResponse into a 500 JSON reply or a log line.
 */
using System.Net;
using System.Net.Http;
using System.Text;
using System.Web.Http;
using System.Web.Http.Results;
using Common.LoggerWrapper;
using ZaldeRio.Common;
using ZaldeRio.Models;

namespace ZaldeRio.Controllers
{
    public abstract class BaseCommonApiController : ApiController
    {
        /// <summary>
        /// Headers are read before base.Initialize, so Plugin and UserId keep their defaults until
        /// the framework calls this.
        /// </summary>
        protected override void Initialize(System.Web.Http.Controllers.HttpControllerContext controllerContext)
        {
            Plugin = controllerContext.Request.Headers.GetConnectivityIssuer();
            UserId = controllerContext.Request.Headers.GetMIVOVEXUserId();

            base.Initialize(controllerContext);
        }

        public ConnectivityIssuer Plugin { get; private set; }

        public string UserId { get; private set; }

        public int IntUserId
        {
            get
            {
                // Falls back to 0 for a missing, blank or non-numeric id, and for values outside
                // int range: "42" gives 42, while "abc" or "99999999999" gives 0.
                if (string.IsNullOrWhiteSpace(UserId))
                {
                    return 0;
                }

                if (!int.TryParse(UserId, out int intUserId))
                {
                    return 0;
                }

                return intUserId;
            }
        }

        public ResponseMessageResult ErrorResponse<T>(GenericAPIResponse<T> apiResponse)
        {
            // A null response or null Errors yields the body {"ErrorCode":0,"ErrorText":""} with
            // an empty reason phrase.
            var response = new HttpResponseMessage(HttpStatusCode.InternalServerError)
            {
                Content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(new
                {
                    ErrorCode = apiResponse?.Errors?.ErrorCode ?? 0,
                    ErrorText = apiResponse?.Errors?.Message ?? string.Empty
                }), Encoding.UTF8, "application/json"),
                ReasonPhrase = apiResponse?.Errors?.Message ?? string.Empty
            };

            return ResponseMessage(response);
        }

        public void ErrorLog<T>(GenericAPIResponse<T> apiResponse, string failedAt)
        {
            Logger.Instance.Error(apiResponse != null ? $"Failed at {failedAt} Ex:{apiResponse?.Errors?.Message}" : $"Failed at {failedAt}");
        }
    }
}
