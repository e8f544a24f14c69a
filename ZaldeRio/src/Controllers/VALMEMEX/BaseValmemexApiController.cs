/*
 * Gives VALMEMEX controllers a helper that turns an API response's error into a JSON 500 reply.
 */
namespace ZaldeRio.Controllers.VALMEMEX
{
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Text;
    using System.Web.Http.Results;

    using Newtonsoft.Json;

    using ZaldeRio.Models;

    public abstract class BaseValmemexApiController : BaseCommonApiController
    {
        /// <summary>
        /// Always answers 500, whatever the response holds. With a null response or null Errors,
        /// the body is {"Code":0,"Message":""} and the reason phrase is empty; otherwise both carry
        /// the error's code and message.
        /// </summary>
        public ResponseMessageResult CustomResponse<T>(GenericAPIResponse<T> valmemexApiResponse)
        {
            var responseMessage = new HttpResponseMessage(HttpStatusCode.InternalServerError)
            {
                Content = new StringContent(JsonConvert.SerializeObject(new { Code = valmemexApiResponse?.Errors?.ErrorCode ?? 0, Message = valmemexApiResponse?.Errors?.Message ?? string.Empty }), Encoding.UTF8, "application/json"),
                ReasonPhrase = valmemexApiResponse?.Errors?.Message ?? string.Empty
            };

            return ResponseMessage(responseMessage);
        }
    }
}
