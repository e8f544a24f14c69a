/*
 * Each test parses a command line with LaunchState and calls StartInstaller on a bootstrapper that
 * only records the variables it is given in a dictionary. The call is expected to throw
 * StartInstallerException, and then the recorded variables are checked.
 */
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
            // There are seven flags and seven variables. The values differ by flag: "yes", "all",
            // "none", "off" and "on".
            var bootstrapper = new WindowlessBootstrapper(new LaunchState(new[]
            {
                "/localNetworkMode", "/disableAutoUpdate", "/canDeletePrinterHistory", "/noSetupCodeOrLicenseUpdate",
                "/forceAnonTrackingOff", "/forcePersonalTrackingOn", "/forceSharedTrayImagesOff"
            }, LaunchAction.Install, Display.None, RelationType.None));

            // Assert.Throws requires this exact exception type, not a subclass.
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
            // "/relaunch" takes the following argument as the parent user name.
            var bootstrapper = new WindowlessBootstrapper(new LaunchState(new[] { "/relaunch", "jdoe", "/noCancel" },
                LaunchAction.Install, Display.None, RelationType.None));

            Assert.Throws<StartInstallerException>(() => Bootstrapper.StartInstaller(bootstrapper));

            // None of these flags sets a variable.
            Assert.Empty(bootstrapper.Variables);
            Assert.Equal("jdoe", bootstrapper.LaunchState.ParentUsername);
        }

        private class WindowlessBootstrapper : BootstrapperApplication, IBootstrapper, IErrorNotifier
        {
            public WindowlessBootstrapper(ILaunchState launchState)
            {
                LaunchState = launchState;
            }

            /// <summary>
            /// xUnit compares this with the expected dictionary by keys and values, regardless of
            /// order.
            /// </summary>
            public Dictionary<string, string> Variables { get; } = new Dictionary<string, string>();

            public ILaunchState LaunchState { get; }
            public IMainView MainView => null;
            public IInstallerStateTable InstallerStateTable => null;
            public IErrorNotifier ErrorNotifier => this;
            public IApplicationUtilities ApplicationUtilities => null;
            public IBootstrapperEngine BootstrapperEngine => null;
            public string InstalledProductName => "ZalneVik Print";
            public string ProcessName => "ZalneVikPrint";

            /// <summary>
            /// Only records the value; there is no engine to receive it.
            /// </summary>
            public void SetExpandedBurnEngineVariable(string varName, string value) => Variables[varName] = value;
            /// <summary>
            /// Reading a variable that was never set throws KeyNotFoundException.
            /// </summary>
            public string GetExpandedBurnEngineVariable(string varName) => Variables[varName];
            public bool IsPerMachine() => false;
            public void Start() { }
            public void InvokeShutdown() { }
            public void Quit(int exitCode) { }
            public void Send(Exception exception, string message, Dictionary<string, object> customData, bool inBackground) { }

            // The engine's events come from BootstrapperApplication; none is raised here.
            protected override void Run() { }
        }
    }
}
