/*
 * Hosts the installer's user interface inside a Burn bootstrapper engine process and returns the
 * engine's exit code. Run builds every collaborator and stores each in a property, then calls
 * StartInstaller. StartInstaller copies command-line options into Burn string variables, binds the
 * main view to the installer state data and shows the window for full or passive display. It then
 * blocks in a dispatcher loop until the window closes, and returns the state table's install
 * result. The explicit IBootstrapper members forward to the base class's engine events and
 * helpers, so the state table can drive detection, planning and applying through the interface
 * alone.
 */
using BootstrapperApp.Util;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Mindscape.Raygun4Net;
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using CoreLog = BootstrapperApp.Log;
using MainView = BootstrapperApp.Views.MainView;

namespace BootstrapperApp
{
    /// <summary>
    /// Each public property below has a private setter and is assigned once in Run, before
    /// StartInstaller reads it through the IBootstrapper interface.
    /// </summary>
    public class Bootstrapper : BootstrapperApplication, IBootstrapper
    {
        public IMainView MainView { get; private set; }
        public IErrorNotifier ErrorNotifier { get; private set; }
        public ILaunchState LaunchState { get; private set; }
        public IBootstrapperApplicationData BootstrapperApplicationData { get; private set; }
        public IInstallerStateData InstallerStateData { get; private set; }
        public IInstallerStateTable InstallerStateTable { get; private set; }
        public IApplicationUtilities ApplicationUtilities { get; private set; }
        public IRegistryHelper RegistryHelper { get; private set; }
        public IBootstrapperEngine BootstrapperEngine { get; private set; }
        public IConfigUtils ConfigUtils { get; private set; }

        /// <summary>
        /// Holds the dispatcher of the thread that runs Run. IBootstrapper.Start runs the loop on
        /// that same thread, and IBootstrapper.InvokeShutdown uses this field to end it.
        /// </summary>
        private Dispatcher _dispatcher;

        // We need to access InstalledProductName from packages other than packageDisplay and packageProgress, so this is public
        public string InstalledProductName
        {
            get
            {
                // Reads the display name from the bundle's application data, so this getter can
                // only be used after Run has assigned BootstrapperApplicationData.
                string name = this.BootstrapperApplicationData.Data.DisplayName;

                // The comparison is exact and case-sensitive. Only this one name is shortened, and
                // every other display name is returned unchanged.
                if (name == "ZalneVik Print Installer")
                {
                    name = "ZalneVik Print";
                }

                return name;
            }
        }

        // To check if the app is currently running
        public string ProcessName
        {
            // Empty for every product other than "ZalneVik Print", so callers must handle an empty
            // process name.
            get
            {
                // Defaults to an empty string and is replaced only when the product name matches.
                string processName = "";

                // Goes through the InstalledProductName mapping, so both the long and the short
                // form of the display name yield the same process name.
                if (this.InstalledProductName == "ZalneVik Print")
                {
                    processName = "ZalneVikPrint";
                }

                return processName;
            }
        }

        /// <summary>
        /// Called by the Burn host as the application's main body. On every path the code assigns a
        /// result, and the finally block passes it to the engine's Quit, which ends the process.
        /// </summary>
        protected override void Run()
        {
            var result = -1;

            try

            {
                // Must be created first, because logging is initialised from its Log and later
                // steps may log.
                this.BootstrapperEngine = new BootstrapperEngine(this.Engine);

                // Initialize logging
                CoreLog.Init(this.BootstrapperEngine.Log);

                // The installer version is shared by the error notifier and the installer state
                // data.
                var ourVersion = AssemblyUtilities.GetInstallerVersion;

                this.MainView = new MainView();
                // Created before ApplicationUtilities and AppLauncher, because both take it as a
                // dependency.
                this.ErrorNotifier = new ErrorNotifier(IsPerMachine(), ourVersion);
                // Captures the raw command-line arguments together with Burn's action, display
                // mode and relation. StartInstaller later reads its option flags and override
                // values.
                this.LaunchState = new LaunchState(this.Command.GetCommandLineArgs(), this.Command.Action, this.Command.Display, this.Command.Relation);
                this.BootstrapperApplicationData = new BootstrapperApplicationData();
                this.ApplicationUtilities = new ApplicationUtilities(this.ErrorNotifier);
                this.RegistryHelper = new RegistryHelper();
                this.ConfigUtils = new ConfigUtils(null);

                // Must come after BootstrapperApplicationData is assigned, because the
                // InstalledProductName getter reads from it.
                var displayName = this.InstalledProductName;

                const string background = "Resources\\zalnevik-background.png";

                const string backgroundColor = "#333";

                this.MainView.ProductName = displayName;

                // CurrentDispatcher returns the dispatcher for the calling thread.
                // IBootstrapper.Start later calls Dispatcher.Run on this same thread, so
                // InvokeShutdown on this instance stops that loop.
                this._dispatcher = Dispatcher.CurrentDispatcher;

                // Forces the licence agreement when a per-user install is being upgraded to
                // per-machine, or when the launch state says the run cannot be cancelled.
                var mustForceEula =
                    this.ApplicationUtilities.AttemptingToUpgradeFromPerUserToPerMachine(IsPerMachine())
                    || this.LaunchState.NoCancel;

                // IsPerMachine is evaluated again here. Each call re-reads and re-formats the Burn
                // variable, so every call site sees the engine's current value.
                this.InstallerStateData = new InstallerStateData(background, ourVersion, displayName,
                                                                 backgroundColor,
                                                                 this.MainView,
                                                                 this.ErrorNotifier,
                                                                 this.ApplicationUtilities,
                                                                 IsPerMachine(),
                                                                 mustForceEula);

                var appLauncher = new AppLauncher(this.ApplicationUtilities, this.ErrorNotifier);

                // The factory wraps a lambda that builds a UiCreator from a state table, view,
                // type and dispatcher, so the state table can create UI creators on demand without
                // calling the constructor directly.
                var uiFactory =  new UiCreatorFactory
                    (
                        (tbl, view, type, dispatcher) => new UiCreator(tbl, view, type, dispatcher)
                    );

                // Built last because it needs every object above. Passing this as IBootstrapper
                // lets it subscribe to engine events through the forwarding members further down.
                this.InstallerStateTable = new InstallerStateTable(this,
                                                                   this.MainView,
                                                                   this.InstallerStateData,
                                                                   this.ErrorNotifier,
                                                                   this.BootstrapperApplicationData,
                                                                   this.LaunchState,
                                                                   this.ApplicationUtilities,
                                                                   this.RegistryHelper,
                                                                   this.ConfigUtils,
                                                                   this._dispatcher,
                                                                   uiFactory,
                                                                   new ProcessManager(),
                                                                   appLauncher);

               
                // Blocks until the dispatcher loop ends and then yields the state table's install
                // result. When it fails it throws StartInstallerException, which the next catch
                // handles without reporting a second time.
                result = StartInstaller(this);
            }
            catch (StartInstallerException)
            {
                // Error already logged and sent to Raygun, nothing more to do here
                result = (int)MsiErrorCodes.Reason.GenericFailure;
            }
            catch (Exception e)
            {
                // Reached for failures during setup, before or outside StartInstaller's own
                // handling. Only the message is logged here, and the full exception goes to the
                // error report.
                CoreLog.Error("Exception in Bootstrapper setup: " + e.Message);

                // Send to Raygun
                SendRaygun(this, e);

                // The generic failure code then becomes the process exit code through the finally
                // block.
                result = (int)MsiErrorCodes.Reason.GenericFailure;
            }
            finally
            {
                // Terminate the process.
                this.BootstrapperEngine.Quit(result);
            }
        }

        /// <summary>
        /// Uses only IBootstrapper members, so it does not depend on this class. The steps run in
        /// order: log the launch state, write engine variables, bind the view, hook the close
        /// handler, show the window, run the loop and read the result.
        /// </summary>
        internal static int StartInstaller(IBootstrapper bootstrapper)
        {
            // Launch action, display mode and relation are logged first, so they appear in the log
            // even if a later step fails.
            CoreLog.Standard("Command.Action " + bootstrapper.LaunchState.Action);
            CoreLog.Standard("Command.Display " + bootstrapper.LaunchState.Display);
            CoreLog.Standard("Command.Relation " + bootstrapper.LaunchState.Relation);

            var result = -1;
            try
            {
                // Boolean switches are written as "yes" only when set. When a switch is off,
                // nothing is written and any existing engine value stays as it was.
                if (bootstrapper.LaunchState.LocalNetworkMode)
                {
                    bootstrapper.SetExpandedBurnEngineVariable("BurnVarLocalNetworkMode", "yes");
                }

                if (bootstrapper.LaunchState.DisableAutoUpdate)
                {
                    bootstrapper.SetExpandedBurnEngineVariable("BurnVarDisableAutoUpdate", "yes");
                }
                    
                // String options are written only when supplied on the command line, and the value
                // is passed through unchanged.
                if (bootstrapper.LaunchState.DeletePrinterHistoryOpt != null)
                {
                    bootstrapper.SetExpandedBurnEngineVariable("BurnVarDeletePrinterHistoryOpt", bootstrapper.LaunchState.DeletePrinterHistoryOpt);
                }

                if (bootstrapper.LaunchState.UpdateSetupCodeOpt != null)
                {
                    bootstrapper.SetExpandedBurnEngineVariable("BurnVarUpdateSetupCodeOpt", bootstrapper.LaunchState.UpdateSetupCodeOpt);
                }

                // Handle anon tracking on the command line. null means that we don't want to countermand the current setting(s)
                if (bootstrapper.LaunchState.AnonTrackingOverrideValue != null)
                {
                    // Tri-state override: true writes "on" and false writes "off". For example, an
                    // override value of false sets BurnVarForceAnonTracking to "off".
                    bootstrapper.SetExpandedBurnEngineVariable("BurnVarForceAnonTracking", bootstrapper.LaunchState.AnonTrackingOverrideValue.Value ? "on" : "off");
                }

                // Handle personal tracking on the command line. 
                if (bootstrapper.LaunchState.PersonalTrackingOverrideValue != null)
                {
                    // Uses the same on/off mapping as anonymous tracking. A null override leaves
                    // the variable untouched.
                    bootstrapper.SetExpandedBurnEngineVariable("BurnVarForcePersonalTracking", bootstrapper.LaunchState.PersonalTrackingOverrideValue.Value ? "on" : "off");
                }

                // Handle shared tray images on the command line
                if (bootstrapper.LaunchState.SharedTrayImagesOverrideValue != null)
                {
                    // Uses the same on/off mapping. A null override leaves the current shared tray
                    // images setting alone.
                    bootstrapper.SetExpandedBurnEngineVariable("BurnVarForceSharedTrayImages", bootstrapper.LaunchState.SharedTrayImagesOverrideValue.Value ? "on" : "off");
                }

                CoreLog.Verbose("Launching custom Platform Installer UX");

                // The view binds to the state data held by the state table, so UI bindings and the
                // state machine share the same object.
                bootstrapper.MainView.DataContext = bootstrapper.InstallerStateTable.InstallerStateData;

                // Closing the window shuts down the dispatcher. That makes Start return, which
                // lets the install result below be read.
                bootstrapper.MainView.Closed += ((sender, e) => 
                {
                    bootstrapper.InvokeShutdown();
                });

                // The window is shown only for Full and Passive display. For any other display
                // mode the dispatcher loop still runs, but nothing is shown.
                if (bootstrapper.LaunchState.Display == Display.Full || bootstrapper.LaunchState.Display == Display.Passive)
                {
                    bootstrapper.MainView.Show();
                }

                // Blocks on this thread until InvokeShutdown stops the dispatcher.
                bootstrapper.Start(); // calls Dispatcher.run to listen for events

                // Read only after the loop has ended, so it reflects whatever the state table
                // recorded during the run.
                result = bootstrapper.InstallerStateTable.InstallResult;
            }
            catch (Exception e)
            {
                // The whole exception is logged here, unlike Run's generic handler, which logs
                // only the message.
                CoreLog.Error("Failed to run Bootstrapper: ", e);

                // Send event to Raygun
                SendRaygun(bootstrapper, e);

                // Wrapping the exception marks it as already logged and reported. Run catches this
                // type separately, so it does not report the same error again.
                throw new StartInstallerException("Failed to run Bootstrapper", e);
            }

            return result;
        }


        /// <summary>
        /// Sends the exception through the error notifier with one custom field. That field is the
        /// launch action's enum name, which Enum.GetName returns as null if the value is not a
        /// defined LaunchAction member.
        /// </summary>
        internal static void SendRaygun(IBootstrapper bootstrapper, Exception e)
        {
            var customData = new Dictionary<string, object>()
            {
                { "LaunchAction", Enum.GetName(typeof(LaunchAction), bootstrapper.LaunchState.Action) }
            };

            bootstrapper.ErrorNotifier.Send(e, "", customData, false);
        }


        #region IBootstrap

        /// <summary>
        /// Exposes the base class's Command, which carries the launch action, display mode and
        /// relation, through the interface.
        /// </summary>
        Command IBootstrapper.Command 
        {
            get { return this.Command; }
        }

        /// <summary>
        /// Every explicit event below forwards add and remove to the base class event of the same
        /// name. A handler attached through IBootstrapper is therefore raised by the Burn engine,
        /// and removing the same delegate detaches it again.
        /// </summary>
        event EventHandler<LaunchApprovedExeCompleteArgs> IBootstrapper.LaunchApprovedExeComplete
        {
            add { this.LaunchApprovedExeComplete += value; }
            remove { this.LaunchApprovedExeComplete -= value; }
        }

        event EventHandler<PlanMsiFeatureEventArgs> IBootstrapper.PlanMsiFeature
        {
            add { this.PlanMsiFeature += value; }
            remove { this.PlanMsiFeature -= value; }
        }

        event EventHandler<PlanTargetMsiPackageEventArgs> IBootstrapper.PlanTargetMsiPackage
        {
            add { this.PlanTargetMsiPackage += value; }
            remove { this.PlanTargetMsiPackage -= value; }
        }

        event EventHandler<PlanCompatiblePackageEventArgs> IBootstrapper.PlanCompatiblePackage
        {
            add { this.PlanCompatiblePackage += value; }
            remove { this.PlanCompatiblePackage -= value; }
        }

        event EventHandler<PlanPackageBeginEventArgs> IBootstrapper.PlanPackageBegin
        {
            add { this.PlanPackageBegin += value; }
            remove { this.PlanPackageBegin -= value; }
        }

        event EventHandler<PlanRelatedBundleEventArgs> IBootstrapper.PlanRelatedBundle
        {
            add { this.PlanRelatedBundle += value; }
            remove { this.PlanRelatedBundle -= value; }
        }

        event EventHandler<PlanBeginEventArgs> IBootstrapper.PlanBegin
        {
            add { this.PlanBegin += value; }
            remove { this.PlanBegin -= value; }
        }

        event EventHandler<DetectCompleteEventArgs> IBootstrapper.DetectComplete
        {
            add { this.DetectComplete += value; }
            remove { this.DetectComplete -= value; }
        }

        event EventHandler<DetectPackageCompleteEventArgs> IBootstrapper.DetectPackageComplete
        {
            add { this.DetectPackageComplete += value; }
            remove { this.DetectPackageComplete -= value; }
        }

        event EventHandler<DetectMsiFeatureEventArgs> IBootstrapper.DetectMsiFeature
        {
            add { this.DetectMsiFeature += value; }
            remove { this.DetectMsiFeature -= value; }
        }

        event EventHandler<DetectTargetMsiPackageEventArgs> IBootstrapper.DetectTargetMsiPackage
        {
            add { this.DetectTargetMsiPackage += value; }
            remove { this.DetectTargetMsiPackage -= value; }
        }

        event EventHandler<PlanPackageCompleteEventArgs> IBootstrapper.PlanPackageComplete
        {
            add { this.PlanPackageComplete += value; }
            remove { this.PlanPackageComplete -= value; }
        }

        event EventHandler<DetectRelatedMsiPackageEventArgs> IBootstrapper.DetectRelatedMsiPackage
        {
            add { this.DetectRelatedMsiPackage += value; }
            remove { this.DetectRelatedMsiPackage -= value; }
        }

        event EventHandler<DetectPackageBeginEventArgs> IBootstrapper.DetectPackageBegin
        {
            add { this.DetectPackageBegin += value; }
            remove { this.DetectPackageBegin -= value; }
        }

        event EventHandler<DetectRelatedBundleEventArgs> IBootstrapper.DetectRelatedBundle
        {
            add { this.DetectRelatedBundle += value; }
            remove { this.DetectRelatedBundle -= value; }
        }

        event EventHandler<DetectPriorBundleEventArgs> IBootstrapper.DetectPriorBundle
        {
            add { this.DetectPriorBundle += value; }
            remove { this.DetectPriorBundle -= value; }
        }

        event EventHandler<DetectUpdateCompleteEventArgs> IBootstrapper.DetectUpdateComplete
        {
            add { this.DetectUpdateComplete += value; }
            remove { this.DetectUpdateComplete -= value; }
        }

        event EventHandler<DetectUpdateEventArgs> IBootstrapper.DetectUpdate
        {
            add { this.DetectUpdate += value; }
            remove { this.DetectUpdate -= value; }
        }

        event EventHandler<DetectUpdateBeginEventArgs> IBootstrapper.DetectUpdateBegin
        {
            add { this.DetectUpdateBegin += value; }
            remove { this.DetectUpdateBegin -= value; }
        }

        event EventHandler<DetectForwardCompatibleBundleEventArgs> IBootstrapper.DetectForwardCompatibleBundle
        {
            add { this.DetectForwardCompatibleBundle += value; }
            remove { this.DetectForwardCompatibleBundle -= value; }
        }

        event EventHandler<DetectBeginEventArgs> IBootstrapper.DetectBegin
        {
            add { this.DetectBegin += value; }
            remove { this.DetectBegin -= value; }
        }

        event EventHandler<SystemShutdownEventArgs> IBootstrapper.SystemShutdown
        {
            add { this.SystemShutdown += value; }
            remove { this.SystemShutdown -= value; }
        }

        event EventHandler<ShutdownEventArgs> IBootstrapper.Shutdown
        {
            add { this.Shutdown += value; }
            remove { this.Shutdown -= value; }
        }

        event EventHandler<DetectCompatiblePackageEventArgs> IBootstrapper.DetectCompatiblePackage
        {
            add { this.DetectCompatiblePackage += value; }
            remove { this.DetectCompatiblePackage -= value; }
        }

        event EventHandler<PlanCompleteEventArgs> IBootstrapper.PlanComplete
        {
            add { this.PlanComplete += value; }
            remove { this.PlanComplete -= value; }
        }

        event EventHandler<ApplyBeginEventArgs> IBootstrapper.ApplyBegin
        {
            add { this.ApplyBegin += value; }
            remove { this.ApplyBegin -= value; }
        }

        event EventHandler<ApplyPhaseCountArgs> IBootstrapper.ApplyPhaseCount
        {
            add { this.ApplyPhaseCount += value; }
            remove { this.ApplyPhaseCount -= value; }
        }

        event EventHandler<ExecutePackageCompleteEventArgs> IBootstrapper.ExecutePackageComplete
        {
            add { this.ExecutePackageComplete += value; }
            remove { this.ExecutePackageComplete -= value; }
        }

        event EventHandler<ExecuteFilesInUseEventArgs> IBootstrapper.ExecuteFilesInUse
        {
            add { this.ExecuteFilesInUse += value; }
            remove { this.ExecuteFilesInUse -= value; }
        }

        event EventHandler<ExecuteMsiMessageEventArgs> IBootstrapper.ExecuteMsiMessage
        {
            add { this.ExecuteMsiMessage += value; }
            remove { this.ExecuteMsiMessage -= value; }
        }

        event EventHandler<ProgressEventArgs> IBootstrapper.Progress
        {
            add { this.Progress += value; }
            remove { this.Progress -= value; }
        }

        event EventHandler<ErrorEventArgs> IBootstrapper.Error
        {
            add { this.Error += value; }
            remove { this.Error -= value; }
        }

        event EventHandler<ExecutePatchTargetEventArgs> IBootstrapper.ExecutePatchTarget
        {
            add { this.ExecutePatchTarget += value; }
            remove { this.ExecutePatchTarget -= value; }
        }

        event EventHandler<ExecutePackageBeginEventArgs> IBootstrapper.ExecutePackageBegin
        {
            add { this.ExecutePackageBegin += value; }
            remove { this.ExecutePackageBegin -= value; }
        }

        event EventHandler<ExecuteBeginEventArgs> IBootstrapper.ExecuteBegin
        {
            add { this.ExecuteBegin += value; }
            remove { this.ExecuteBegin -= value; }
        }

        event EventHandler<CacheCompleteEventArgs> IBootstrapper.CacheComplete
        {
            add { this.CacheComplete += value; }
            remove { this.CacheComplete -= value; }
        }

        event EventHandler<CachePackageCompleteEventArgs> IBootstrapper.CachePackageComplete
        {
            add { this.CachePackageComplete += value; }
            remove { this.CachePackageComplete -= value; }
        }

        event EventHandler<CacheVerifyCompleteEventArgs> IBootstrapper.CacheVerifyComplete
        {
            add { this.CacheVerifyComplete += value; }
            remove { this.CacheVerifyComplete -= value; }
        }

        event EventHandler<CacheVerifyBeginEventArgs> IBootstrapper.CacheVerifyBegin
        {
            add { this.CacheVerifyBegin += value; }
            remove { this.CacheVerifyBegin -= value; }
        }

        event EventHandler<CacheAcquireCompleteEventArgs> IBootstrapper.CacheAcquireComplete
        {
            add { this.CacheAcquireComplete += value; }
            remove { this.CacheAcquireComplete -= value; }
        }

        event EventHandler<ResolveSourceEventArgs> IBootstrapper.ResolveSource
        {
            add { this.ResolveSource += value; }
            remove { this.ResolveSource -= value; }
        }

        event EventHandler<CacheAcquireProgressEventArgs> IBootstrapper.CacheAcquireProgress
        {
            add { this.CacheAcquireProgress += value; }
            remove { this.CacheAcquireProgress -= value; }
        }

        event EventHandler<CacheAcquireBeginEventArgs> IBootstrapper.CacheAcquireBegin
        {
            add { this.CacheAcquireBegin += value; }
            remove { this.CacheAcquireBegin -= value; }
        }

        event EventHandler<CachePackageBeginEventArgs> IBootstrapper.CachePackageBegin
        {
            add { this.CachePackageBegin += value; }
            remove { this.CachePackageBegin -= value; }
        }

        event EventHandler<CacheBeginEventArgs> IBootstrapper.CacheBegin
        {
            add { this.CacheBegin += value; }
            remove { this.CacheBegin -= value; }
        }

        event EventHandler<UnregisterCompleteEventArgs> IBootstrapper.UnregisterComplete
        {
            add { this.UnregisterComplete += value; }
            remove { this.UnregisterComplete -= value; }
        }

        event EventHandler<UnregisterBeginEventArgs> IBootstrapper.UnregisterBegin
        {
            add { this.UnregisterBegin += value; }
            remove { this.UnregisterBegin -= value; }
        }

        event EventHandler<RegisterCompleteEventArgs> IBootstrapper.RegisterComplete
        {
            add { this.RegisterComplete += value; }
            remove { this.RegisterComplete -= value; }
        }

        event EventHandler<RegisterBeginEventArgs> IBootstrapper.RegisterBegin
        {
            add { this.RegisterBegin += value; }
            remove { this.RegisterBegin -= value; }
        }

        event EventHandler<ElevateEventArgs> IBootstrapper.Elevate
        {
            add { this.Elevate += value; }
            remove { this.Elevate -= value; }
        }

        event EventHandler<StartupEventArgs> IBootstrapper.Startup
        {
            add { this.Startup += value; }
            remove { this.Startup -= value; }
        }

        event EventHandler<ExecuteCompleteEventArgs> IBootstrapper.ExecuteComplete
        {
            add { this.ExecuteComplete += value; }
            remove { this.ExecuteComplete -= value; }
        }

        event EventHandler<LaunchApprovedExeBeginArgs> IBootstrapper.LaunchApprovedExeBegin
        {
            add { this.LaunchApprovedExeBegin += value; }
            remove { this.LaunchApprovedExeBegin -= value; }
        }

        event EventHandler<RestartRequiredEventArgs> IBootstrapper.RestartRequired
        {
            add { this.RestartRequired += value; }
            remove { this.RestartRequired -= value; }
        }

        event EventHandler<ExecuteProgressEventArgs> IBootstrapper.ExecuteProgress
        {
            add { this.ExecuteProgress += value; }
            remove { this.ExecuteProgress -= value; }
        }

        event EventHandler<ApplyCompleteEventArgs> IBootstrapper.ApplyComplete
        {
            add { this.ApplyComplete += value; }
            remove { this.ApplyComplete -= value; }
        }

        /// <summary>
        /// The state table starts first, so its initial state and page are set up before the loop
        /// begins dispatching. Dispatcher.Run then blocks the calling thread until shutdown.
        /// </summary>
        void IBootstrapper.Start()
        {
            this.InstallerStateTable.Start(); // boilerplate for first installer state / page load event
            Dispatcher.Run();
        }

        void IBootstrapper.InvokeShutdown()
        {
            // Uses the dispatcher captured in Run rather than the current one, so the loop started
            // in Start is the one that stops.
            this._dispatcher.InvokeShutdown();  // stops the Dispatcher.Run() call in Start
        }

        void IBootstrapper.Quit(int exitCode)
        {
            // Forwards to the wrapped engine. Run's finally block makes the same call with the
            // final result.
            this.BootstrapperEngine.Quit(exitCode);
        }

        #endregion

        #region Helper functions

        /// <summary>
        /// Stores the value as given in the engine's string variables, creating the variable or
        /// overwriting it. No expansion happens at write time.
        /// </summary>
        public void SetExpandedBurnEngineVariable(string varName, string value)
        {
            this.Engine.StringVariables[varName] = value;
        }

        public string GetExpandedBurnEngineVariable(string varName)
        {
            // Checking Contains first means an undefined variable yields null instead of using the
            // indexer on a missing name. That null is then passed to FormatString as is.
            var currentVarValue = Engine.StringVariables.Contains(varName) ? Engine.StringVariables[varName] : null;
            
            // this expands the variable value in case it by itself is an expression
            return Engine.FormatString(currentVarValue);
        }

        public bool IsPerMachine()
        {
            // True only when the expanded value is exactly "yes". A missing variable, "no" or
            // "Yes" all give false.
            return GetExpandedBurnEngineVariable("BurnVarIsPerMachine") == "yes";
        }

        #endregion

    }

    /// <summary>
    /// Thrown only by StartInstaller, after the error has been logged and reported, so callers can
    /// tell it apart from errors that have not been handled yet.
    /// </summary>
    public class StartInstallerException : Exception
    {
        public StartInstallerException(string message, Exception inner)
            : base(message, inner)
        {

        }
    }
}
