/*
 * Configures the Nancy host. It loads the logic assembly so its modules are found, and registers
 * one shared PolyJetServiceWrapper that receives the optional request record directory. It also
 * turns unhandled request errors into a JSON body whose HTTP status comes from the error's code.
 */
using System;
using Nancy;
using Nancy.Bootstrapper;
using Nancy.Diagnostics;
using Nancy.Responses;
using PJService.Logic.Wrapper;
using PJService.Utils;

namespace PolyJetService
{
	public class PolyJetBootstrap : DefaultNancyBootstrapper
	{
		public PolyJetBootstrap(string requestRecordDir = null)
		{
			AppDomainAssemblyTypeScanner.LoadAssemblies("PJService.Logic.dll");
			RequestRecordDir = requestRecordDir;
		}
		
		protected override void RequestStartup(Nancy.TinyIoc.TinyIoCContainer container, IPipelines pipelines, NancyContext context)
		{
			// Attached before the base call on each request, so a route exception is answered by
			// HandleException instead of Nancy's default error response.
			pipelines.OnError += (ctx, ex) => HandleException(ex);
			base.RequestStartup(container, pipelines, context);
		}

		protected override void ConfigureApplicationContainer(Nancy.TinyIoc.TinyIoCContainer container)
		{
			base.ConfigureApplicationContainer(container);
			container.Register<PolyJetServiceWrapper>().AsSingleton();
			container.Resolve<PolyJetServiceWrapper>().RequestRecordDir = RequestRecordDir;
		}

		protected override DiagnosticsConfiguration DiagnosticsConfiguration => new DiagnosticsConfiguration() { Password = @"<diagnostics-password>" };

		/// <summary>
		/// Any other exception is wrapped in a JsonError first, so one path builds the status and
		/// body for every error type.
		/// </summary>
		private Response HandleException(Exception ex)
		{
			if (!(ex is JsonError))
			{
				ex = new JsonError(ex);
			}

			return new JsonResponse(((JsonError)ex).Error, new DefaultJsonSerializer()).WithStatusCode((int)((JsonError)ex).Error.Code);
		}


		public NotificationService.NotificationManager Notifier
		{
			get { return NotificationService.NotificationManager.Instance; }
		}

		private readonly string RequestRecordDir;
	}
}
