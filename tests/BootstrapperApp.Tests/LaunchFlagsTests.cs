using System;
using System.Collections.Generic;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Xunit;

namespace BootstrapperApp.Tests
{
    /// <summary>
    /// The installer's own command-line flags, parsed by LaunchState, become Burn variables in
    /// Bootstrapper.StartInstaller before the engine starts. WPF cannot load under Mono, so the
    /// bootstrapper here has no window: StartInstaller sets the variables and then fails at the
    /// window, which it reports and wraps.
    /// </summary>
    public class LaunchFlagsTests
    {
        [Fact]
        public void CommandLineFlagsBecomeEngineVariables()
        {
            var bootstrapper = new WindowlessBootstrapper(new LaunchState(new[]
            {
                "/localNetworkMode", "/disableAutoUpdate", "/canDeletePrinterHistory", "/noSetupCodeOrLicenseUpdate",
                "/forceAnonTrackingOff", "/forcePersonalTrackingOn", "/forceSharedTrayImagesOff"
            }, LaunchAction.Install, Display.None, RelationType.None));

            Assert.Throws<StartInstallerException>(() => Bootstrapper.StartInstaller(bootstrapper));

            Assert.Equal(new Dictionary<string, string>
            {
                { "BurnVarLocalNetworkMode", "yes" },
                { "BurnVarDisableAutoUpdate", "yes" },
                { "BurnVarDeletePrinterHistoryOpt", "all" },
                { "BurnVarUpdateSetupCodeOpt", "none" },
                { "BurnVarForceAnonTracking", "off" },
                { "BurnVarForcePersonalTracking", "on" },
                { "BurnVarForceSharedTrayImages", "off" },
            }, bootstrapper.Variables);
        }

        [Fact]
        public void FlagsNotGivenLeaveTheirVariablesUnset()
        {
            var bootstrapper = new WindowlessBootstrapper(new LaunchState(new[] { "/relaunch", "jdoe", "/noCancel" },
                LaunchAction.Install, Display.None, RelationType.None));

            Assert.Throws<StartInstallerException>(() => Bootstrapper.StartInstaller(bootstrapper));

            Assert.Empty(bootstrapper.Variables);
            Assert.Equal("jdoe", bootstrapper.LaunchState.ParentUsername);
        }

        private class WindowlessBootstrapper : IBootstrapper, IErrorNotifier
        {
            public WindowlessBootstrapper(ILaunchState launchState)
            {
                LaunchState = launchState;
            }

            public Dictionary<string, string> Variables { get; } = new Dictionary<string, string>();

            public ILaunchState LaunchState { get; }
            public IMainView MainView => null;
            public IInstallerStateTable InstallerStateTable => null;
            public IErrorNotifier ErrorNotifier => this;
            public IApplicationUtilities ApplicationUtilities => null;
            public IBootstrapperEngine BootstrapperEngine => null;
            public Command Command => null;
            public string InstalledProductName => "ZalneVik Print";
            public string ProcessName => "ZalneVikPrint";

            public void SetExpandedBurnEngineVariable(string varName, string value) => Variables[varName] = value;
            public string GetExpandedBurnEngineVariable(string varName) => Variables[varName];
            public bool IsPerMachine() => false;
            public void Start() { }
            public void InvokeShutdown() { }
            public void Quit(int exitCode) { }
            public void Send(Exception exception, string message, Dictionary<string, object> customData, bool inBackground) { }

            public event EventHandler<LaunchApprovedExeCompleteArgs> LaunchApprovedExeComplete;
            public event EventHandler<PlanMsiFeatureEventArgs> PlanMsiFeature;
            public event EventHandler<PlanTargetMsiPackageEventArgs> PlanTargetMsiPackage;
            public event EventHandler<PlanCompatiblePackageEventArgs> PlanCompatiblePackage;
            public event EventHandler<PlanPackageBeginEventArgs> PlanPackageBegin;
            public event EventHandler<PlanRelatedBundleEventArgs> PlanRelatedBundle;
            public event EventHandler<PlanBeginEventArgs> PlanBegin;
            public event EventHandler<DetectCompleteEventArgs> DetectComplete;
            public event EventHandler<DetectPackageCompleteEventArgs> DetectPackageComplete;
            public event EventHandler<DetectMsiFeatureEventArgs> DetectMsiFeature;
            public event EventHandler<DetectTargetMsiPackageEventArgs> DetectTargetMsiPackage;
            public event EventHandler<PlanPackageCompleteEventArgs> PlanPackageComplete;
            public event EventHandler<DetectRelatedMsiPackageEventArgs> DetectRelatedMsiPackage;
            public event EventHandler<DetectPackageBeginEventArgs> DetectPackageBegin;
            public event EventHandler<DetectRelatedBundleEventArgs> DetectRelatedBundle;
            public event EventHandler<DetectPriorBundleEventArgs> DetectPriorBundle;
            public event EventHandler<DetectUpdateCompleteEventArgs> DetectUpdateComplete;
            public event EventHandler<DetectUpdateEventArgs> DetectUpdate;
            public event EventHandler<DetectUpdateBeginEventArgs> DetectUpdateBegin;
            public event EventHandler<DetectForwardCompatibleBundleEventArgs> DetectForwardCompatibleBundle;
            public event EventHandler<DetectBeginEventArgs> DetectBegin;
            public event EventHandler<SystemShutdownEventArgs> SystemShutdown;
            public event EventHandler<ShutdownEventArgs> Shutdown;
            public event EventHandler<DetectCompatiblePackageEventArgs> DetectCompatiblePackage;
            public event EventHandler<PlanCompleteEventArgs> PlanComplete;
            public event EventHandler<ApplyBeginEventArgs> ApplyBegin;
            public event EventHandler<ApplyPhaseCountArgs> ApplyPhaseCount;
            public event EventHandler<ExecutePackageCompleteEventArgs> ExecutePackageComplete;
            public event EventHandler<ExecuteFilesInUseEventArgs> ExecuteFilesInUse;
            public event EventHandler<ExecuteMsiMessageEventArgs> ExecuteMsiMessage;
            public event EventHandler<ProgressEventArgs> Progress;
            public event EventHandler<ErrorEventArgs> Error;
            public event EventHandler<ExecutePatchTargetEventArgs> ExecutePatchTarget;
            public event EventHandler<ExecutePackageBeginEventArgs> ExecutePackageBegin;
            public event EventHandler<ExecuteBeginEventArgs> ExecuteBegin;
            public event EventHandler<CacheCompleteEventArgs> CacheComplete;
            public event EventHandler<CachePackageCompleteEventArgs> CachePackageComplete;
            public event EventHandler<CacheVerifyCompleteEventArgs> CacheVerifyComplete;
            public event EventHandler<CacheVerifyBeginEventArgs> CacheVerifyBegin;
            public event EventHandler<CacheAcquireCompleteEventArgs> CacheAcquireComplete;
            public event EventHandler<ResolveSourceEventArgs> ResolveSource;
            public event EventHandler<CacheAcquireProgressEventArgs> CacheAcquireProgress;
            public event EventHandler<CacheAcquireBeginEventArgs> CacheAcquireBegin;
            public event EventHandler<CachePackageBeginEventArgs> CachePackageBegin;
            public event EventHandler<CacheBeginEventArgs> CacheBegin;
            public event EventHandler<UnregisterCompleteEventArgs> UnregisterComplete;
            public event EventHandler<UnregisterBeginEventArgs> UnregisterBegin;
            public event EventHandler<RegisterCompleteEventArgs> RegisterComplete;
            public event EventHandler<RegisterBeginEventArgs> RegisterBegin;
            public event EventHandler<ElevateEventArgs> Elevate;
            public event EventHandler<StartupEventArgs> Startup;
            public event EventHandler<ExecuteCompleteEventArgs> ExecuteComplete;
            public event EventHandler<LaunchApprovedExeBeginArgs> LaunchApprovedExeBegin;
            public event EventHandler<RestartRequiredEventArgs> RestartRequired;
            public event EventHandler<ExecuteProgressEventArgs> ExecuteProgress;
            public event EventHandler<ApplyCompleteEventArgs> ApplyComplete;
        }
    }
}
