/*
 * Adds the error-logging filter to the global Web API filters, so it applies to every controller
 * action.
 */
namespace ZaldeRio.App_Start
{
    using System.Web.Http;
    using System.Web.Http.Filters;
    using ZaldeRio.Filters;

    public class FilterConfig
    {
        public static void RegisterGlobalFilters(HttpFilterCollection filters)
        {
            filters.Add(new ErrorLogFilter());
        }
    }
}
