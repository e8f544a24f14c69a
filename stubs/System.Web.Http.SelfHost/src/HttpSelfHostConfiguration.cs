// Stands in for System.Web.Http.SelfHost (Microsoft.AspNet.WebApi.SelfHost): the configuration of a self-hosted Web API.
using System.ServiceModel;

namespace System.Web.Http.SelfHost
{
    /// <summary>
    /// A Web API configuration bound to a base address; the server listens under it.
    /// </summary>
    public class HttpSelfHostConfiguration : HttpConfiguration
    {
        public HttpSelfHostConfiguration(string baseAddress)
            : this(new Uri(baseAddress, UriKind.Absolute))
        {
        }

        public HttpSelfHostConfiguration(Uri baseAddress)
            : base(new HttpRouteCollection(baseAddress.AbsolutePath))
        {
            BaseAddress = baseAddress;
        }

        public Uri BaseAddress { get; }

        public HostNameComparisonMode HostNameComparisonMode { get; set; } = HostNameComparisonMode.StrongWildcard;

        public long MaxReceivedMessageSize { get; set; } = 65536;
    }
}
