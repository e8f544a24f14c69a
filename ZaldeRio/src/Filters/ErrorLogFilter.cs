/*
 * Logs any exception thrown by an action together with the request URL, controller name and action
 * name. It sets no response, so Web API's normal error handling goes on after the log entry.
 * AllowMultiple returning true lets it be applied more than once to the same action.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http.Filters;

namespace ZaldeRio.Filters
{
    public class ErrorLogFilter : IExceptionFilter
    {
        public bool AllowMultiple
        {
            get { return true; }
        }

        public Task ExecuteExceptionFilterAsync(HttpActionExecutedContext context, CancellationToken cancellationToken)
        {
            global::Common.LoggerWrapper.Logger.Instance.Error(string.Format("Url: {0},\\nController: {1},\\nAction: {2},\\nEx: {3}",
                context.ActionContext.Request.RequestUri.OriginalString,
                context.ActionContext.ControllerContext.ControllerDescriptor.ControllerName,
                context.ActionContext.ActionDescriptor.ActionName,
                context.Exception));

            return Task.FromResult(0);
        }
    }
}
