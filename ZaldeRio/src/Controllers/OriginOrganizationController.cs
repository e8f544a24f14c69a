/*
 * Serves one GET endpoint under api/origin/organizations that looks up an organization by the id
 * query-string value, using the organization service and the base controller's access token. On
 * success the service's Data is returned unchanged inside a data wrapper; any other outcome is
 * logged with the service's Errors and answered with 500.
 */
using ZaldeRio.Interfaces;
using ZaldeRio.Models;
using System.Threading.Tasks;
using System.Web.Http;
using ZaldeRio.Models.Origin;

namespace ZaldeRio.Controllers
{
    [RoutePrefix("api/origin/organizations")]
    public class OriginOrganizationController : BaseOriginCloudApiController
    {
        private readonly IOrganizationService _organizationService;

        public OriginOrganizationController(IOrganizationService organizationService)
        {
            _organizationService = organizationService ?? throw new System.ArgumentNullException(nameof(organizationService));
        }

        [HttpGet]
        [Route("")]
        public async Task<IHttpActionResult> Get([FromUri] string id)
        {
            var originOrgGenericResponse = await _organizationService.GetAsync(id, AccessToken);

            // The null-conditional comparison treats a null response the same as a failed one.
            if (originOrgGenericResponse?.IsSuccess == true)
            {
                return Ok(new
                {
                    data = originOrgGenericResponse.Data
                });
            }

            global::Common.LoggerWrapper.Logger.Instance.Error(
                $"Failed at {nameof(_organizationService.GetAsync)} Ex:{originOrgGenericResponse.Errors}");

            return InternalServerError();
        }
    }
}
