/*
 * Abstract base for one gatherer run; it holds the services a run needs. The constructor builds an
 * Autofac scope from NewGatherer to resolve the session service, and to resolve the reporting API
 * service when none is passed in. Subclasses put their work in Execute. Callers use
 * ExceptionSafeExecute, which logs and tracks any exception instead of letting it escape.
 * ConnectToPrinterService opens the printer service connection, then blocks for a startup delay
 * before handing it back.
 */
using Autofac;
using ModelServerTypes;
using Gatherer.Facade;
using GathererRefactor;
using GathererRefactor.Configuration;
using GathererRefactor.ReportingApi;
using GathererRefactor.Util;
using log4net;
using log4net.Config;
using System;
using System.Threading;
using PrinterServiceModels;
using GathererRefactor.Models;

namespace Gatherer
{
    public abstract class GathererMain
    {
        protected IConfig config;
        protected IPrinterServiceClient client;
        protected readonly MSTraceClient msTrace;
        protected readonly IReportingApiService reportingApiService;
        protected readonly IMetricsQueue queue;
        protected readonly IZipFactory zipFactory;
        /// <summary>
        /// This static logger is not assigned in this class, so a subclass must set it before
        /// ExceptionSafeExecute or ConnectToPrinterService writes to it.
        /// </summary>
        protected static ILog log;
        protected readonly IErrorTracker errorTracker;
        protected readonly IAssemblyUtil assemblyUtil;

        protected readonly ISessionService SessionService;

        public GathererMain(IConfig config, IPrinterServiceClient client, MSTraceClient msTrace, IReportingApiService reportingApiService,
            IMetricsQueue queue, IZipFactory zipFactory, IErrorTracker errorTracker, IAssemblyUtil assemblyUtil)
        {
            // using Autofac container will get all the dependencies for gatherer, 
            // so that any service/repository classes with injected dependencies could be used.
            using (ILifetimeScope scope = new NewGatherer(config).Container.BeginLifetimeScope())
            {
                this.config = config;
                this.client = client;
                this.msTrace = msTrace;
                // A supplied service takes priority; a null argument falls back to the container's
                // registration.
                this.reportingApiService = reportingApiService ?? scope.Resolve<IReportingApiService>();
                this.zipFactory = zipFactory;
                this.queue = queue;
                this.errorTracker = errorTracker;
                this.assemblyUtil = assemblyUtil;

                SessionService = scope.Resolve<ISessionService>();
            }
        }

        /// <summary>
        /// Runs Execute and catches every exception, logging it and passing it to errorTracker, so
        /// a failed run never propagates to the caller.
        /// </summary>
        public void ExceptionSafeExecute(bool printerSerial = false)
        {
            try
            {
                Execute();
            }
            catch (Exception e)
            {
                log.Error("Unexpected exception while processing printer metrics", e);
                errorTracker.Track(e);
            }
        }

        /// <summary>
        /// Does nothing by default; subclasses override it with the run's actual work.
        /// </summary>
        protected virtual void Execute()
        {

        }

        /// <summary>
        /// The default of -1 means config.PrinterServiceStartupTime is used; any other value is the
        /// wait in milliseconds. For example, passing 5000 sleeps five seconds after connecting.
        /// </summary>
        protected IPrinterServiceConnection ConnectToPrinterService(int printerServiceStartupTime = -1)
        {
            log.Info("Opening printer service client");
            var ps = client.Connect();

            //Wait for printer service to start sending us info.
            var waitTime = printerServiceStartupTime;

            if (waitTime == -1)
            {
                waitTime = config.PrinterServiceStartupTime;
            }

            log.Info("Waiting " + waitTime + " ms for printer service to initialize properly i.e find all the printers");
            // Blocks the calling thread for the whole wait, and the connection is returned only
            // afterwards.
            Thread.Sleep(waitTime);

            return ps;
        }
    }
}
