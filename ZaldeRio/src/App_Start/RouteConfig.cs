/*
 * Sets up attribute routes, a conventional controller/action/id fallback route and two message
 * handlers on the self-host configuration.
 */
namespace ZaldeRio.App_Start
{
    using System.Web.Http;
    using System.Web.Http.SelfHost;

    public class RouteConfig
    {
        public static void RegisterRoutes(HttpSelfHostConfiguration configuration)
        {
            configuration.MapHttpAttributeRoutes();
            configuration.Routes.MapHttpRoute("Default", "{controller}/{action}/{id}", new { id = RouteParameter.Optional });
            // Handlers see incoming requests in the order they are added, so the gzip handler
            // handles each request before the logger handler does.
            configuration.MessageHandlers.Add(new GzipDecompressionHandler());
           
            configuration.MessageHandlers.Add(new LoggerHandler(configuration));
        }
    }
}
