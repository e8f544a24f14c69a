using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Shell;
using BootstrapperApp.Util;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Xunit;
using InstallationStateType = BootstrapperApp.InstallerStateTable.InstallationStateType;

namespace BootstrapperApp.Tests
{
    /// <summary>
    /// Passive runs of the state table as Bootstrapper.Run wires it and StartInstaller starts it,
    /// with the Burn engine stand-in raising the detect, plan and apply events on its own thread
    /// and applying each plan to the packages of BootstrapperApplicationData.xml. The window is a
    /// view that answers with the string keys, the machine checks report a clean supported machine,
    /// and the installer reference counts are in the registry (Mono's own store here).
    /// </summary>
    public class InstallFlowTests : IDisposable
    {
        /// <summary>
        /// This upgrade code names the registry value whose reference count is asserted and then
        /// removed in Dispose.
        /// </summary>
        private const string DataServiceUpgradeCode = "{5DA3FD08-7B93-46FB-BA91-E6D1FD968131}";
        /// <summary>
        /// The GUID's "N" form is 32 hex digits without hyphens, so every test instance gets its
        /// own directory.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "InstallFlowTests_" + Guid.NewGuid().ToString("N"));
        private readonly EngineHost _host;
        /// <summary>
        /// Keyed assignment overwrites, so a package planned both by InstallAll and by the run
        /// keeps the run's action.
        /// </summary>
        private readonly Dictionary<string, ActionState> _planned = new Dictionary<string, ActionState>();
        /// <summary>
        /// The state table and the assertions use this same helper, so counts written during the
        /// run can be read back here.
        /// </summary>
        private readonly RegistryHelper _registry = new RegistryHelper();

        public InstallFlowTests()
        {
            Directory.CreateDirectory(_dir);
            _host = new EngineHost(Path.Combine(_dir, "bundle.log"));
            // The handler is subscribed in the constructor, before any plan, so InstallAll's plan
            // is recorded as well.
            _host.PlanPackageComplete += (sender, e) => _planned[e.PackageId] = e.Execute;
        }

        public void Dispose()
        {
            // The engine is quit and its thread joined first, so that deleting the directory comes
            // last, after the engine has stopped.
            _host.Dispose();
            // The key is opened writable. If it does not exist, key is null and nothing is
            // deleted.
            using (var key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Brisavia\InstallerReferenceCounts", true))
            {
                // With false, DeleteValue does not throw when a test never wrote the value.
                key?.DeleteValue(DataServiceUpgradeCode, false);
            }
            Directory.Delete(_dir, true);
        }

        private string ConfigPath => Path.Combine(_dir, "user_config.json");

        // The runner loads the tests from a shadow copy, so the bundle's data is found beside the tests.
        private static BootstrapperApplicationData BundleData() =>
            new BootstrapperApplicationData(new FileInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, BootstrapperApplicationData.DataFileName)));

        /// <summary>
        /// Builds the table for one launch action, runs it to the end and returns it once it has
        /// reported success with no exception sent. Attach must come before StartInstaller, because
        /// the host's Start calls the table that Attach sets.
        /// </summary>
        private InstallerStateTable Run(LaunchAction action)
        {
            var view = new KeyView();
            var machine = new CleanMachine();
            // No command-line arguments, a passive display and no related bundle.
            var launchState = new LaunchState(new string[0], action, Display.Passive, RelationType.None);
            // The per-machine choice comes from the engine's BurnVarIsPerMachine variable, read
            // through the host.
            var stateData = new InstallerStateData("background.png", new Version(1, 0), _host.InstalledProductName, "#333",
                view, _host, machine, _host.IsPerMachine(), false);
            var table = new InstallerStateTable(_host, view, stateData, _host, BundleData(), launchState,
                machine, _registry, new ConfigUtils(ConfigPath), null,
                (tbl, v, type, dispatcher) => new UiCreator(tbl, v, type, dispatcher), new ProcessManager(), new AppLauncher(machine, _host));
            _host.Attach(view, launchState, table, machine);

            // StartInstaller is given the host itself as the bootstrapper.
            int result = Bootstrapper.StartInstaller(_host);

            // If the run fails, the message shows the final state and the failure display.
            Assert.True(result == 0, table.InstallationState + ": " + table.FailureDisplay);
            Assert.Equal(InstallationStateType.Success, table.InstallationState);
            // Any exception passed to Send is collected in Reports, so this fails on every error
            // the table reports.
            Assert.Empty(_host.Reports);
            return table;
        }

        [Fact]
        public void AFreshInstallInstallsThePackagesButTheSolidWorksAddInCountsTheSharedOneAndWritesTheLanguage()
        {
            var table = Run(LaunchAction.Install);

            // KeyView returns keys in place of text, so the title is the string key itself.
            Assert.Equal("InstallationSuccessful", table.InstallerStateData.TitlePre);
            // Dictionary equality checks that exactly these five packages were planned, each with
            // this action.
            Assert.Equal(new Dictionary<string, ActionState>
            {
                { "data_service", ActionState.Install },
                { "polyjet_api_service_url_acl", ActionState.Install },
                { "swai_shim", ActionState.None },
                { "swai_main", ActionState.None },
                { "zalnevik_print", ActionState.Install },
            }, _planned);
            Assert.Equal(1, _registry.GetInstallerReferenceCount(DataServiceUpgradeCode));
            // "de" is KeyView's selected language.
            Assert.Equal("de", (string)JObject.Parse(File.ReadAllText(ConfigPath))["i18n"]["lng"]);
        }

        [Fact]
        public void ARepairRepairsTheInstalledPackagesRemovesTheSolidWorksAddInAndKeepsTheCountsAndTheLanguage()
        {
            // The packages are installed before the table exists, so its detect phase sees an
            // existing installation.
            _host.InstallAll();

            var table = Run(LaunchAction.Repair);

            Assert.Equal("RepairSuccessful", table.InstallerStateData.TitlePre);
            Assert.Equal(new Dictionary<string, ActionState>
            {
                { "data_service", ActionState.Repair },
                { "polyjet_api_service_url_acl", ActionState.Repair },
                { "swai_shim", ActionState.Uninstall },
                { "swai_main", ActionState.Uninstall },
                { "zalnevik_print", ActionState.Repair },
            }, _planned);
            // Nothing was counted before the repair, and the count is still 0 after it.
            Assert.Equal(0, _registry.GetInstallerReferenceCount(DataServiceUpgradeCode));
            var config = JObject.Parse(File.ReadAllText(ConfigPath));
            Assert.NotNull(config["region"]);
            Assert.Null(config["i18n"]);
        }

        [Fact]
        public void AnUninstallRemovesThePackagesButOneAnotherInstallationStillUses()
        {
            _host.InstallAll();
            // Two counts before the uninstall. One is released, so 1 remains, and data_service is
            // planned with None.
            _registry.IncrementInstallerReferenceCount(DataServiceUpgradeCode);
            _registry.IncrementInstallerReferenceCount(DataServiceUpgradeCode);

            Run(LaunchAction.Uninstall);

            Assert.Equal(new Dictionary<string, ActionState>
            {
                { "data_service", ActionState.None },
                { "polyjet_api_service_url_acl", ActionState.Uninstall },
                { "swai_shim", ActionState.Uninstall },
                { "swai_main", ActionState.Uninstall },
                { "zalnevik_print", ActionState.Uninstall },
            }, _planned);
            Assert.Equal(1, _registry.GetInstallerReferenceCount(DataServiceUpgradeCode));
            // The uninstall leaves no config file behind.
            Assert.False(File.Exists(ConfigPath));
        }

        /// <summary>
        /// The engine's application, standing where Bootstrapper stands, whose run starts the state
        /// table and waits until the table shuts it down.
        /// </summary>
        private sealed class EngineHost : BootstrapperApplication, IBootstrapper, IErrorNotifier, IDisposable
        {
            /// <summary>
            /// InvokeShutdown sets this event, and Start waits on it.
            /// </summary>
            private readonly ManualResetEventSlim _shutdown = new ManualResetEventSlim();
            private readonly Thread _engineThread;

            public EngineHost(string logPath)
            {
                Engine = new Engine(this, BundleData().GetPackages().Select(p => p.Id), logPath);
                BootstrapperEngine = new BootstrapperEngine(Engine);
                // A background thread does not keep the process alive, and Dispose joins it after
                // Quit.
                _engineThread = new Thread(Engine.RunEngineLoop) { IsBackground = true };
                _engineThread.Start();
            }

            /// <summary>
            /// Send stores every exception reported through IErrorNotifier here; its message and
            /// custom data are dropped.
            /// </summary>
            public List<Exception> Reports { get; } = new List<Exception>();
            public ILaunchState LaunchState { get; private set; }
            public IMainView MainView { get; private set; }
            public IInstallerStateTable InstallerStateTable { get; private set; }
            public IErrorNotifier ErrorNotifier => this;
            public IApplicationUtilities ApplicationUtilities { get; private set; }
            public IBootstrapperEngine BootstrapperEngine { get; }
            public string InstalledProductName => "ZalneVik Print";
            public string ProcessName => "ZalneVikPrint";

            public void Attach(IMainView view, ILaunchState launchState, IInstallerStateTable table, IApplicationUtilities machine)
            {
                MainView = view;
                LaunchState = launchState;
                InstallerStateTable = table;
                ApplicationUtilities = machine;
            }

            /// <summary>
            /// Installs every package of the bundle before a state table listens, as an earlier run would have.
            /// </summary>
            public void InstallAll()
            {
                // Apply completes on the engine thread, so a local event set by ApplyComplete lets
                // this method wait until it is done.
                using (var applied = new ManualResetEventSlim())
                {
                    EventHandler<ApplyCompleteEventArgs> onApplied = (sender, e) => applied.Set();
                    ApplyComplete += onApplied;
                    Engine.Plan(LaunchAction.Install);
                    Engine.Apply(IntPtr.Zero);
                    // Fails unless the apply completes within 10 seconds.
                    Assert.True(applied.Wait(10000));
                    ApplyComplete -= onApplied;
                }
            }

            /// <summary>
            /// The engine's Run does nothing here; Start drives the table instead.
            /// </summary>
            protected override void Run()
            {
            }

            /// <summary>
            /// Blocks until the table calls InvokeShutdown, and fails after 10 seconds.
            /// </summary>
            public void Start()
            {
                InstallerStateTable.Start();
                Assert.True(_shutdown.Wait(10000), "the installer did not finish");
            }

            public void InvokeShutdown() => _shutdown.Set();
            public void Quit(int exitCode) => Engine.Quit(exitCode);
            public void SetExpandedBurnEngineVariable(string varName, string value) => Engine.StringVariables[varName] = value;
            /// <summary>
            /// The name is wrapped in brackets so that FormatString expands it to the variable's
            /// value.
            /// </summary>
            public string GetExpandedBurnEngineVariable(string varName) => Engine.FormatString("[" + varName + "]");
            /// <summary>
            /// Only the exact string "yes" counts as per-machine.
            /// </summary>
            public bool IsPerMachine() => GetExpandedBurnEngineVariable("BurnVarIsPerMachine") == "yes";
            public void Send(Exception exception, string message, Dictionary<string, object> customData, bool inBackground) => Reports.Add(exception);

            public void Dispose()
            {
                // Quit comes before Join, so that Join waits for the engine loop's thread to
                // return.
                Engine.Quit(0);
                _engineThread.Join();
            }
        }

        /// <summary>
        /// The window: every localised string is its key, and the language chosen is German.
        /// </summary>
        private sealed class KeyView : IMainView
        {
            public bool GotLangaugeFromUserConfig { get; set; }
            public string ProductName { set { } }
            public string SelectedLanguageTag { get; set; } = "de";
            public object DataContext { get; set; }
            public double Top { get; set; }
            public double Left { get; set; }

            public void ChangeState(TaskbarItemProgressState State, double Progress, string Tooltip) { }
            public void FillLanguagesInfo() { }
            public void FillRegionsInfo() { }
            /// <summary>
            /// Both overloads return the key unchanged, which lets assertions compare string keys
            /// such as "InstallationSuccessful".
            /// </summary>
            public string GetLocalString(string key, string productName = null) => key;
            public string GetLocalString(string key, IDictionary<string, string> paramVals) => key;
            public void InitializeComponent() { }
            public void SetLicenseText(string licenseText) { }
            public void SetAdditionalInformation(string additionalInfo, string installerString) { }
            public void SetAdditionalInfoHyperlink(string hyperlink) { }
            public void Show() { }

            public event EventHandler Closed;
            public event CancelEventHandler Closing;
            public event EventHandler NextButtonPressed;
            public event EventHandler InstallButtonPressed;
            public event EventHandler RepairButtonPressed;
            public event EventHandler UninstallButtonPressed;
            public event EventHandler OpenLogButtonPressed;
            public event EventHandler CloseButtonPressed;
            public event EventHandler LaunchButtonPressed;
            public event EventHandler CancelButtonPressed;
            public event EventHandler BackButtonPressed;
            public event EventHandler LanguageSelected;
            public event EventHandler<RegionSelectedArgs> RegionSelected;
        }

        /// <summary>
        /// A supported 64-bit machine with .NET 4.6.2 or later and no other copy or companion product.
        /// </summary>
        private sealed class CleanMachine : IApplicationUtilities
        {
            public bool SolidworksIsRunning => false;
            public bool SwaiIsInstalled => false;
            public bool Is64BitOperatingSystem => true;
            public bool IsOSSupported => true;
            public bool IsDontNet462OrLaterInstalled => true;
            /// <summary>
            /// Members that throw NotSupportedException fail the run if the table ever calls them.
            /// </summary>
            public string LocalAppDataFolder => throw new NotSupportedException();
            public string ProgramFilesFolder => throw new NotSupportedException();
            public void StartProcess(ProcessStartInfo processInfo) => throw new NotSupportedException();
            public bool MivovexIsInstalled() => false;
            public bool MivovexIsInstalledPerMachine() => false;
            public bool MivovexIsInstalledPerUser() => false;
            public bool IsCloudAgentBundleInstalled() => false;
            /// <summary>
            /// new Version() is 0.0.
            /// </summary>
            public Version GetCloudAgentVersion() => new Version();
            public bool AttemptingToUpgradeFromPerUserToPerMachine(bool currentSessionIsPerMachine) => false;
            public bool AttemptingToUpgradeFromPerMachineToPerUser(bool currentSessionIsPerMachine) => false;
            public void RemoveOutdatedInstallsFolder() { }
            public string GetCurrentUsersHomeFolderName() => throw new NotSupportedException();
            public bool PerUserInstalledForCurrentUser() => false;
            public bool PerUserInstalledForOtherUsers(string username) => false;
            public bool WriteOtherUsersWithPerUserToTemp(string username) => throw new NotSupportedException();
            public List<string> ReadOtherUsersWithPerUserFromTemp(int processId) => throw new NotSupportedException();
            public bool CurrentUserHasCachedInstaller() => throw new NotSupportedException();
            public void UninstallMivovexPerUser(UninstallationCallback callback) => throw new NotSupportedException();
            public string GetNumberedStringFromListOfStrings(List<string> list) => throw new NotSupportedException();
            public int RelaunchElevated() => throw new NotSupportedException();
            public int? TryRelaunchElevated() => throw new NotSupportedException();
            public void ExitGracefully(int exitCode) => throw new NotSupportedException();
            public void WaitForDebugger(string whatToDebug) { }
        }
    }
}
