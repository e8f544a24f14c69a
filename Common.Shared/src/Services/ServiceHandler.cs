/*
 * Wraps a ServiceController for one named Windows service to start, stop and restart it within
 * timeouts. It also offers static helpers that detect, install and uninstall services by running
 * the in-process installer helper on a service assembly. Start, Stop and Restart wait for the
 * target status, log failures and return false instead of throwing. Restart spends one time budget
 * across Stop and then Start. Uninstall first stops a running service through a short-lived
 * handler, and both Install and Uninstall query the registered services again afterwards, so their
 * result reflects what is actually registered.
 */
using Common.LoggerWrapper;
using System;
using System.Collections.Generic;
using System.Configuration.Install;
using System.IO;
using System.Linq;
using System.ServiceProcess;

namespace Common.Shared.Services
{
    /// <summary>
    /// A <see cref="ServiceHandler"/> class including service registration of installation and uninstallation
    /// </summary>
    public class ServiceHandler : IDisposable
    {
        #region Private Fields

        
        /// <summary>
        /// Start and Stop timeouts in milliseconds for the service
        /// </summary>
        private const int StartTimeoutInMilliseconds = 2000;
        /// <summary>
        /// Default wait for Stop; Uninstall also passes it explicitly when it stops a running
        /// service.
        /// </summary>
        private const int StopTimeoutInMilliseconds = 15000;
        /// <summary>
        /// Equals the Stop and Start defaults combined, 15000 + 2000, and Restart spends this
        /// single budget across both of its phases.
        /// </summary>
        private const int RestartTimeoutInMilliseconds = 17000;

        /// <summary>
        /// Installation and Uninstallation service names in Windows platform
        /// </summary>
        private enum eInvokeInstallHelper { Install, Uninstall }

        #endregion



        #region Public Methods

        /// <summary>
        /// Constructor
        /// </summary>
        public ServiceHandler(string serviceName)
        {
            // A failure to create the controller is logged as fatal and rethrown, so a caller
            // never receives a handler without a controller.
            try
            {
                ServiceController = new ServiceController(serviceName);
            }
            catch (Exception e)
            {
                Logger.Instance.Fatal("ServiceHandler failed:", e);
                throw;
            }
            
        }

        /// <summary>
        /// Check if service is up and running
        /// </summary>
        public bool IsUp => ServiceController.Status == ServiceControllerStatus.Running;
        /// <summary>
        /// Set by the constructor and cleared by Dispose, so members that read it after Dispose hit
        /// a null reference.
        /// </summary>
        private ServiceController ServiceController { get; set; }

        /// <summary>
        /// ServiceHandler Start method
        /// </summary>
        /// <param name="timeoutInMilliseconds"></param>
        /// <returns></returns>
        public bool Start(int timeoutInMilliseconds = StartTimeoutInMilliseconds)
        {
            Logger.Instance.Debug("entering into ServiceHandler.Start");
            bool result;
            try
            {
                //Start service
                ServiceController.Start();
                // WaitForStatus throws when Running is not reached within the timeout, and the
                // catch below turns that into false.
                ServiceController.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromMilliseconds(timeoutInMilliseconds));

                // On success the method returns here, so the exit log below is written only after
                // a failure.
                return (ServiceController.Status == ServiceControllerStatus.Running);
            }
            catch (Exception e)
            {
                Logger.Instance.Fatal("ServiceHandler.Start failed:", e);
                result = false;
            }

            Logger.Instance.Debug("exiting from ServiceHandler.Start");
            return result;
        }

        /// <summary>
        /// ServiceHandler Start method overloading with timespan value as timeout
        /// </summary>
        /// <param name="timeoutInTimeSpan"></param>
        /// <returns></returns>
        public bool Start(TimeSpan timeoutInTimeSpan)
        {
            // The cast truncates fractional milliseconds, for example 1.9 ms becomes 1 ms.
            return this.Start(((int)timeoutInTimeSpan.TotalMilliseconds));
        }

        /// <summary>
        /// ServiceHandler Stop method
        /// </summary>
        /// <param name="timeoutInMilliseconds"></param>
        /// <returns></returns>
        public bool Stop(int timeoutInMilliseconds = StopTimeoutInMilliseconds)
        {
            Logger.Instance.Debug("entering into ServiceHandler.Stop");
            bool result;
            try
            {
                //Stop service
                ServiceController.Stop();
                // Follows the same pattern as Start: a timeout or a refused stop request surfaces
                // as an exception and becomes false.
                ServiceController.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromMilliseconds(timeoutInMilliseconds));

                return ServiceController.Status == ServiceControllerStatus.Stopped;
            }
            catch (Exception e)
            {
                Logger.Instance.Fatal("ServiceHandler.Stop failed:", e);
                result = false;
            }
            Logger.Instance.Debug("exiting from ServiceHandler.Stop");
            return result;
        }

        /// <summary>
        /// ServiceHandler Stop method overloading with timespan value as timeout
        /// </summary>
        /// <param name="timeoutInTimeSpan"></param>
        /// <returns></returns>
        public bool Stop(TimeSpan timeoutInTimeSpan)
        {
            // Uses the same truncating conversion as Start(TimeSpan).
            return this.Stop(((int)timeoutInTimeSpan.TotalMilliseconds));
        }

        /// <summary>
        /// ServiceHandler Restart method
        /// </summary>
        /// <param name="timeoutInMilliseconds"></param>
        /// <returns></returns>
        public bool Restart(int timeoutInMilliseconds = RestartTimeoutInMilliseconds)
        {
            Logger.Instance.Debug("entering into ServiceHandler.Restart");
            bool isStopped;
            try
            {
                // Environment.TickCount counts milliseconds, so its difference after Stop measures
                // how long stopping took.
                int startTickCount = Environment.TickCount;
                isStopped = this.Stop(TimeSpan.FromMilliseconds(timeoutInMilliseconds));
                // Start runs only after Stop has confirmed Stopped. With the default 17000 ms, a
                // Stop that takes 4000 ms leaves Start 17000 - 4000 = 13000 ms. isStopped then
                // holds Start's outcome, so true means the service is running again.
                if (isStopped)
                {
                    //during stopping surviec we're using part of timeoutInMilliseconds so we need to subtract that part to have actual time out needed.
                    isStopped = this.Start(TimeSpan.FromMilliseconds(timeoutInMilliseconds - (Environment.TickCount - startTickCount)));
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Fatal("ServiceHandler.Restart failed:", e);
                isStopped = false;
            }
            Logger.Instance.Debug("exiting from ServiceHandler.Restart");
            return isStopped;
        }

        /// <summary>
        /// ServiceHandler Restart method overloading with timespan value as timeout
        /// </summary>
        /// <param name="timeoutInTimeSpan"></param>
        /// <returns></returns>
        public bool Restart(TimeSpan timeoutInTimeSpan)
        {
            return this.Restart(((int)timeoutInTimeSpan.TotalMilliseconds));
        }

        /// <summary>
        /// ServiceHandler isInstalled method
        /// </summary>
        /// <returns></returns>
        public bool IsInstalled()
        {
           // Delegates to the static check, using the name this controller was built with.
           return IsInstalled(ServiceController.ServiceName);
        }

        /// <summary>
        /// call to install or uninstall a service assembly
        /// </summary>
        private static void InvokeInstallHelper(string assemblyFullName, eInvokeInstallHelper eInvokeInstallHelper)
        {
            // An empty name is rejected with ArgumentNullException, the same exception type as for
            // null.
            if (string.IsNullOrEmpty(assemblyFullName))
            {
                throw new ArgumentNullException(nameof(assemblyFullName));
            }
            List<string> args = new List<string>();

            // Install adds no switch of its own; only uninstall puts /uninstall ahead of the other
            // arguments.
            if(eInvokeInstallHelper == eInvokeInstallHelper.Uninstall)
            { 
                args.Add("/uninstall");
            }

            // Logs go to an installer folder under the user's temp path, which is created on first
            // use.
            var tempFilePath = Path.Combine(Path.GetTempPath(), "installer\\");
            if (!Directory.Exists(tempFilePath))
            {
                Directory.CreateDirectory(tempFilePath);
            }

            // An assembly path ending in Agent.exe with Install logs to
            // <temp>\installer\Agent.exe.Install.txt, so the enum member's name becomes part of
            // the log file name.
            string logFullpath = Path.Combine(tempFilePath, $"{Path.GetFileName(assemblyFullName)}.{eInvokeInstallHelper.ToString()}.txt");

            args.Add("/LogFile=" + logFullpath);
            args.Add("/ShowCallStack");
            // The assembly path goes last, after all the switches.
            args.Add(assemblyFullName);

           
            // Runs the installer in-process, and any failure surfaces as an exception for Install
            // or Uninstall to catch and turn into false.
            ManagedInstallerClass.InstallHelper(args.ToArray());
        }

        /// <summary>
        /// register a service name
        /// </summary>
        /// <returns></returns>
        public static bool Install(string assemblyFullName, string serviceName)
        {
            try
            {
                // A service that is already registered counts as success, and the installer is not
                // run.
                bool isInstalled = IsInstalled(serviceName);

                if (isInstalled)
                {
                    Logger.Instance.Debug("Service is already installed.");
                }
                else
                {
                    Logger.Instance.Debug("Installing service name: "+ serviceName);
                    InvokeInstallHelper(assemblyFullName, eInvokeInstallHelper.Install);

                    // Success is judged by querying the registered services again, not by the
                    // helper finishing without an exception.
                    isInstalled = ServiceHandler.IsInstalled(serviceName);
                    if (isInstalled)
                    {
                        Logger.Instance.Debug("Service installed successfully.");
                    }
                    else
                    { 
                        Logger.Instance.Debug("Service did not installed.");
                    }
                }

                return isInstalled;
            }
            catch (Exception e)
            {
                Logger.Instance.Fatal("ServiceHandler.Install failed:", e);
                return false;
            }            
        }

        /// <summary>
        /// unregister a service name
        /// </summary>
        /// <returns></returns>
        public static bool Uninstall(string assemblyFullName, string serviceName)
        {
            try
            {
                // A service that is not installed counts as already uninstalled, so the method
                // returns true.
                bool isInstalled = IsInstalled(serviceName);

                if (!isInstalled)
                {
                    Logger.Instance.Debug("Service is not installed.");
                }
                else
                {
                    bool isStopped = false;
                    Logger.Instance.Debug("Trying to stop service name: " + serviceName);
                    // The using block disposes this temporary handler before the uninstaller runs.
                    using (var serviceHandler = new ServiceHandler(serviceName))
                    {
                        // A service that is not running counts as stopped, while a running one
                        // gets the default stop timeout.
                        if (serviceHandler.IsUp)
                        {
                            isStopped = serviceHandler.Stop(StopTimeoutInMilliseconds);
                        }
                        else
                        {
                            isStopped = true;
                        }
                    }

                    // If the service could not be stopped, the installer is not invoked and
                    // isInstalled stays true, so the method returns false.
                    if (!isStopped)
                    {
                        Logger.Instance.Error("Could not uninstall service while it is running.");
                    }
                    else
                    {
                        Logger.Instance.Debug("Uninstalling service name: " + serviceName);
                        InvokeInstallHelper(assemblyFullName, eInvokeInstallHelper.Uninstall);

                        isInstalled = ServiceHandler.IsInstalled(serviceName);
                        if (!isInstalled)
                        {
                            Logger.Instance.Debug("Service uninstalled successfully.");
                        }
                        else
                        {
                            Logger.Instance.Debug("Service did not uninstalled.");
                        }
                    }
                }
                // Returns true only when the service was absent at the start or is absent after
                // uninstalling.
                return !isInstalled;
            }
            catch (Exception e)
            {
                Logger.Instance.Fatal("ServiceHandler.Uninstall failed:", e);
                return false;
            }
        }

        /// <summary>
        /// check if service name registered in windows services.
        /// </summary>
        /// <returns></returns>
        public static bool IsInstalled(string serviceName)
        {
            try
            {
                // A null or empty name goes through the catch below, is logged and yields false
                // instead of throwing.
                if (string.IsNullOrEmpty(serviceName))
                {
                    throw new ArgumentNullException(nameof(serviceName));
                }

                // Compares ServiceName with case-sensitive string equality against the services
                // that the local machine lists.
                if (ServiceController.GetServices().Where(x => x.ServiceName == serviceName).Count() <= 0)
                {
                    Logger.Instance.Debug("Could not find service: " + serviceName + " in windows services.");

                    return false;
                }
                using (var controller = new ServiceController(serviceName))
                {
                    // Reading Status queries the service, and if that throws, the catch reports
                    // the service as not installed.
                    ServiceControllerStatus state = controller.Status;
                    return true;
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Fatal("ServiceHandler.IsInstalled failed:", e);
                return false;
            }
        }

        /// <summary>
        /// Dispose the ServiceController object, since this class is inheriting IDisposable interface
        /// </summary>
        public void Dispose()
        {
            // The null check plus the reset to null make repeated Dispose calls harmless.
            if(ServiceController != null)
            {
                ServiceController.Dispose();
                ServiceController = null;
            }
        }

        #endregion
    } // End of class ServiceHandler
}
