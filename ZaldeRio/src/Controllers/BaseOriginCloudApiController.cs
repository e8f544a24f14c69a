/*
 * Base for Origin cloud controllers, guarded by OriginAuthorizationFilter, that takes the access
 * token from the o-token header and the caller's permissions from a comma-separated o-permissions
 * header during Initialize.
 */
using ZaldeRio.Filters;
using ZaldeRio.Models.Origin;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using System.Web.Http.Controllers;

namespace ZaldeRio.Controllers
{
    [OriginAuthorizationFilter]
    public class BaseOriginCloudApiController : ApiController
    {
        public BaseOriginCloudApiController()
        {

        }

        public string AccessToken { get; private set; }

        public IEnumerable<OriginPermission> OriginPermissions { get; private set; }

        protected override void Initialize(HttpControllerContext controllerContext)
        {
            if (controllerContext.Request.Headers.TryGetValues("o-token", out var tokenHeader))
            {
                // Only the first header value is used; with no o-token header, AccessToken stays
                // null.
                AccessToken = tokenHeader.FirstOrDefault();
            }

            if (controllerContext.Request.Headers.TryGetValues("o-permissions", out var permissionsHeader))
            {
                var permissionsHeaderStr = permissionsHeader.FirstOrDefault();

                // The Select is deferred, so an unknown permission name makes Enum.Parse throw
                // when OriginPermissions is enumerated, not here; a blank header gives null.
                OriginPermissions = !string.IsNullOrWhiteSpace(permissionsHeaderStr)
                    ? permissionsHeaderStr.Split(',').Select(permission => (OriginPermission)Enum.Parse(typeof(OriginPermission), permission))
                    : null;
            }

            base.Initialize(controllerContext);
        }
    }
}
