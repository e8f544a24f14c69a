/*
 * Resolves the calling user from the request's o-token header and passes that profile to the
 * action as an argument. The profile comes from IOriginUserService, which is looked up in the
 * request's dependency scope, and a percent-encoded name in it is decoded. Any failure, including
 * no token or no profile, is logged and swallowed. The action then runs without the argument.
 */
using ZaldeRio.Interfaces;
using ZaldeRio.Models.Origin;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Dependencies;
using System.Web.Http.Filters;

namespace ZaldeRio.Filters
{
    public class OriginUserInjectorAttribute : ActionFilterAttribute
    {
        private readonly string userPropertyName;

        /// <summary>
        /// userPropertyName is the key the profile is added under in ActionArguments, so it has to
        /// match the action's parameter name.
        /// </summary>
        public OriginUserInjectorAttribute(string userPropertyName)
        {
            if (string.IsNullOrWhiteSpace(userPropertyName))
            {
                throw new ArgumentException("'userPropertyName' cannot be null or whitespace.", "userPropertyName");
            }
            this.userPropertyName = userPropertyName;
        }

        public override async Task OnActionExecutingAsync(HttpActionContext actionContext, CancellationToken cancellationToken)
        {
            try
            {
                UserProfile originUser = null;
                var headerValues = default(IEnumerable<string>);

                // The user is the one the cloud returns for the request's token; a profile the
                // client sends itself (the o-user header) is not taken as its identity.
                if (actionContext.Request.Headers.TryGetValues("o-token", out headerValues))
                {
                    // Resolving from the request's scope gives the per-request registrations for
                    // this request.
                    IDependencyScope dependencyScope = actionContext.Request.GetDependencyScope();
                    // Only the first value is used when the header repeats.
                    var token = headerValues.FirstOrDefault();
                    var service = dependencyScope.GetService(typeof(IOriginUserService)) as IOriginUserService;
                    originUser = await service.GetUserProfileAsync(token);
                }

                if (originUser == null)
                {
                    var message = $"{nameof(OriginUserInjectorAttribute)} failed to initialize origin user.";
                    global::Common.LoggerWrapper.Logger.Instance.Error(message);
                    // The catch below catches this exception, so it only ends up logged twice. It
                    // never reaches the caller.
                    throw new Exception(message);
                }

                if (!string.IsNullOrWhiteSpace(originUser.Name))
                {
                    // Decodes percent-escapes in the name, for example "a%20b" becomes "a b".
                    originUser.Name = Uri.UnescapeDataString(originUser.Name);
                }
                // Add throws if the key is already present. Parameters marked with
                // BindingIgnoreAttribute are given no value by binding, so the key can be added
                // here.
                actionContext.ActionArguments.Add(userPropertyName, originUser);
            }
            catch (Exception ex)
            {
                global::Common.LoggerWrapper.Logger.Instance.Error($"Failed to execute {nameof(OriginUserInjectorAttribute)}", ex);
            }
            finally
            {
                // Runs in finally so that the base filter step happens on both success and
                // failure.
                await base.OnActionExecutingAsync(actionContext, cancellationToken);
            }
        }
    }
}
