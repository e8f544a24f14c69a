/*
 * Marks an action parameter so that Web API's binding step does nothing for it. No value comes
 * from the request body or URI, which leaves the argument to other code, such as
 * OriginUserInjectorAttribute, to fill.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http.Controllers;
using System.Web.Http.Metadata;

namespace ZaldeRio.Filters
{
    public class BindingIgnoreAttribute : System.Web.Http.ParameterBindingAttribute
    {
        public override HttpParameterBinding GetBinding(HttpParameterDescriptor parameter)
        {
            return new IgnoreParameterBinding(parameter);
        }
    }

    public class IgnoreParameterBinding : HttpParameterBinding
    {
        public IgnoreParameterBinding(HttpParameterDescriptor parameter) : base(parameter) { }

        public override Task ExecuteBindingAsync(ModelMetadataProvider metadataProvider,
            HttpActionContext actionContext, CancellationToken cancellationToken)
        {
            // Returns a task that has already completed, so binding finishes at once without
            // setting any value.
            return Task.FromResult(0);
        }
    }
}
