/*
 * Rejects POST requests when model binding reported errors or when any action argument is null,
 * answering 400 before the action runs. Other HTTP methods pass through unchecked.
 */
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;

namespace ZaldeRio.Filters
{
    public class ValidateModelAttribute : ActionFilterAttribute
    {
        public override void OnActionExecuting(HttpActionContext actionContext)
        {
            if (actionContext.Request.Method.Method == "POST")
            {
                // Because the check uses else-if, a request with both invalid model state and a
                // null argument gets the model state errors, not "Model is missing". A POST with
                // no arguments at all passes both checks.
                if (actionContext.ActionArguments.Any() && !actionContext.ModelState.IsValid)
                {
                    actionContext.Response = actionContext.Request
                        .CreateErrorResponse(HttpStatusCode.BadRequest, actionContext.ModelState);
                }
                else if (actionContext.ActionArguments.Any(arg => arg.Value == null))
                {
                    actionContext.Response = actionContext.Request
                        .CreateErrorResponse(HttpStatusCode.BadRequest, "Model is missing");
                }
            }

            base.OnActionExecuting(actionContext);
        }
    }
}
