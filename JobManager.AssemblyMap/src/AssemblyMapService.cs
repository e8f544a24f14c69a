/*
 * Hosts an in-process WCF service for the assembly map. The constructor builds one service object
 * and wraps it in a ServiceHost as its singleton instance. Start and Stop open and close that
 * host, logging errors rather than throwing them, while PreviewFile calls the same object
 * directly.
 */
using Common.LoggerWrapper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;
using Common.Shared;
using JobManager.AssemblyMapWcf;

namespace JobManager.AssemblyMap
{
    class AssemblyMapService : IDisposable
    {
        #region Fields

        private ServiceHost assemblyMapServiceHost;
        /// <summary>
        /// The single service object the host serves; PreviewFile also calls it, so local and
        /// remote calls share its state.
        /// </summary>
        private readonly JobManager.AssemblyMapWcf.AssemblyMapService assMapSvc;

        #endregion


        #region Constructors

        internal AssemblyMapService(string portNumber, string printerConnectionUId, string dataFolderToUse)
        {
            // Stays empty, so no base addresses are given in code here.
            var listOfUris = new List<Uri>();

            assMapSvc = new JobManager.AssemblyMapWcf.AssemblyMapService(printerConnectionUId, dataFolderToUse);
            // Passing an instance makes the host serve this one object for every call rather than
            // creating one per call.
            assemblyMapServiceHost = new ServiceHost(assMapSvc, listOfUris.ToArray());

            //controlling the job manager service host
            assemblyMapServiceHost.Faulted += new EventHandler(JobManagerServiceHostFaulted);
            assemblyMapServiceHost.Closing += new EventHandler(JobManagerServiceHostClosing);
            assemblyMapServiceHost.Opening += new EventHandler(JobManagerServiceHostOpening);
        }

        private void JobManagerServiceHostClosing(object sender, EventArgs e)
        {
            Logger.Instance.Debug("Job manager service host is closing...");
        }

        private void JobManagerServiceHostFaulted(object sender, EventArgs e)
        {
            Logger.Instance.Debug("Job manager service host entered into faulted state, trying to restart it.");
        }

        private void JobManagerServiceHostOpening(object sender, EventArgs e)
        {
            Logger.Instance.Debug("Job manager service host is opening...");
            // The log here reads base address 0, endpoint 1 as metadata and endpoint 0 as API, so
            // the host needs a base address and two endpoints in that order when it opens.
            Logger.Instance.Debug("Server listening at: {0}", assemblyMapServiceHost.BaseAddresses[0].AbsoluteUri);

            // metadata address
            Logger.Instance.Debug("To get metadata call: {0}", assemblyMapServiceHost.Description.Endpoints[1].Address.Uri.AbsoluteUri);

            // api address
            Logger.Instance.Debug("To call API call: {0}", assemblyMapServiceHost.Description.Endpoints[0].Address.Uri.AbsoluteUri);
        }

        #endregion


        #region Public

        internal void Start()
        {
            Logger.Instance.StampStart();

            // A failed open is logged as fatal and not rethrown, so the caller carries on with a
            // host that is not listening.
            try
            {
                assemblyMapServiceHost.Open();
            }
            catch (Exception x)
            {
                Logger.Instance.Fatal("Could not open assembly map WCF host.", x);
            }

            Logger.Instance.StampEnd();
        }

        internal void Stop()
        {
            Logger.Instance.StampStart();

            try
            {
                assemblyMapServiceHost.Close();
            }
            catch (Exception x)
            {
                Logger.Instance.Fatal("Could not close assembly map WCF host.", x);
            }

            Logger.Instance.StampEnd();
        }

        public void Dispose()
        {
            // Closing goes through Stop, so close errors are logged and not thrown from Dispose.
            Stop();
            assemblyMapServiceHost = null;
        }

        #endregion

        internal void PreviewFile(string objtfPath)
        {
            assMapSvc.PreviewFile(objtfPath);
        }


    }
}
