/*
 * Rejects requests that carry no o-token header by setting a 401 response before the action runs.
 * Only the presence of the header is checked. The token's value is neither validated nor used
 * here.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;

namespace ZaldeRio.Filters
{
    public class OriginAuthorizationFilter : ActionFilterAttribute
    {
        public override Task OnActionExecutingAsync(HttpActionContext actionContext,
            CancellationToken cancellationToken)
        {
            // if there is no token then return an error message with status Unauthorized
            IEnumerable<string> headerValues;
            // A header that is present but has no values is rejected in the same way as a missing
            // one.
            if (!actionContext.Request.Headers.TryGetValues("o-token", out headerValues) ||
                !headerValues.Any())
            {
                actionContext.Response = actionContext.Request.CreateErrorResponse(HttpStatusCode.Unauthorized, "token is missing");
            }

            // The base call still runs after Response is set. Web API skips the action when a
            // filter has already set a response.
            return base.OnActionExecutingAsync(actionContext, cancellationToken);
        }
    }
}
