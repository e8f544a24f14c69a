/*
 * Serves GET api/origin/tray, fetching tray contents through the tray service's GetAllAsync with
 * the base controller's access token. When IsSuccess is true, the service's Data is passed through
 * unchanged under a data property; otherwise the Errors are logged and the client gets 500.
 */
using ZaldeRio.Interfaces;
using ZaldeRio.Models;
using System.Threading.Tasks;
using System.Web.Http;
using ZaldeRio.Models.Origin;

namespace ZaldeRio.Controllers
{
    [RoutePrefix("api/origin/tray")]
    public class OriginTrayController : BaseOriginCloudApiController
    {
        private readonly IOriginTrayService _trayService;

        public OriginTrayController(IOriginTrayService trayService)
        {
            _trayService = trayService ?? throw new System.ArgumentNullException(nameof(trayService));
        }

        [HttpGet]
        [Route("")]
        public async Task<IHttpActionResult> Get()
        {
            // No paging or filtering is applied here; the service call alone decides what is
            // returned.
            var response = await _trayService.GetAllAsync(AccessToken);
            
            if (response?.IsSuccess == true)
            {
                return Ok(new
                {
                    data = response.Data
                });
            }
            global::Common.LoggerWrapper.Logger.Instance.Error(
                $"Failed at {nameof(_trayService.GetAllAsync)} Ex:{response.Errors}");

            return InternalServerError();
        }
    }
}
