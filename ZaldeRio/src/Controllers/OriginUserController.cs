/*
 * Exposes the origin user's profile and a local-cloud login under api/origin/user, both delegated
 * to the injected IOriginUserService. A null service result is the only failure either action
 * checks for, and it becomes a bare 500.
 */
using ZaldeRio.Interfaces;
using ZaldeRio.Models;
using ZaldeRio.Models.Origin;
using ZaldeRio.Models.Support;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;
using Newtonsoft.Json;

namespace ZaldeRio.Controllers
{
    [RoutePrefix("api/origin/user")]
    public class OriginUserController : BaseOriginCloudApiController
    {
        private readonly IOriginUserService _originUserService;

        #region Construction
        public OriginUserController(IOriginUserService originUserService)
        {
            _originUserService = originUserService ?? throw new ArgumentNullException(nameof(originUserService));
        }
        #endregion

        [HttpGet]
        [Route("")]
        public async Task<IHttpActionResult> Profile()
        {
            // Authenticates with the base controller's AccessToken, and the profile object is
            // returned unchanged.
            var response = await _originUserService.GetUserProfileAsync(AccessToken);
            if (response != null)
            {
                return Ok(new ResponseContentResult<UserProfile>(response));
            }

            return InternalServerError();
        }

        [HttpPost]
        [Route("loginToLocalCloud")]
        public async Task<IHttpActionResult> LoginToLocalCloud([FromBody]LocalCloudUserLogin data)
        {
            // Unlike Profile, this call uses no AccessToken. The credentials come from the posted
            // body, and the service's string result is returned as content.
            var response = await _originUserService.LoginToLocalCloudAsync(data.Email, data.Password);
            if (response != null)
            {
                return Ok(new ResponseContentResult<string>(response));
            }

            return InternalServerError();
        }
    }
}
