/*
 * Runs a WiX bootstrapper user interface as a state machine. The constructor subscribes to the
 * engine's detect, plan, cache, execute and apply callbacks and to the view's button events, and
 * Start begins detection. OnDetectComplete runs prerequisite checks and picks the first screen;
 * button handlers then call DoInstall, DoUninstall, DoModify or DoRepair to ask the engine to
 * plan, and OnPlanComplete checks for running processes before calling Apply. Every screen change
 * goes through the InstallationState setter, and several Show methods set the state again, so
 * passive runs chain through the prompts without input. Failure details and InstallResult are
 * shared fields that any callback may fill, and most engine callbacks are Synchronized, so they
 * serialize on this instance's lock.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System.ComponentModel;
using System.Windows.Threading;
using Installer = Microsoft.Deployment.WindowsInstaller.Installer;
using System.Linq;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text.RegularExpressions;
using Process = System.Diagnostics.Process;

namespace BootstrapperApp
{
    public class InstallerStateTable : IInstallerStateTable
    {
        #region Private Fields

        /// <summary>
        /// Used only in OnPlanComplete, to tell whether the product's process is running for this
        /// user or another one, and to wait up to 10 seconds for it to exit.
        /// </summary>
        private readonly IProcessManager                _procMgr;
        /// <summary>
        /// Tracks an earlier service install. NeedToReplacePJAPI queries it, and it is refreshed
        /// after the removal it runs has finished.
        /// </summary>
        private readonly EarlierVersions                _earlierVersions;
        /// <summary>
        /// Starts from the launch state's display mode and changes only through the Display
        /// property, which ignores writes when the display state is fixed.
        /// </summary>
        private          Display                        _display;
        /// <summary>
        /// Computed once in the constructor, so dropping out of passive mode later does not change
        /// AutoUpgrade.
        /// </summary>
        private          bool                           _passiveInstall;
        /// <summary>
        /// Localization key for the current action (Installing, Uninstalling, Modifying, Repairing,
        /// RollingBack). It feeds the per-package title and the cancel prompt, and stays null until
        /// an action is planned.
        /// </summary>
        private          string                         _installerActionString;
        /// <summary>
        /// Every related MSI package id reported during detection is appended here, duplicates
        /// included.
        /// </summary>
        private          List<string>                   _relatedMsiPackages = new List<string>();
        private          IBootstrapperApplicationData   BootstrapperApplicationData;
        /// <summary>
        /// Set from the last related bundle that detection reports. When true, OnDetectComplete
        /// stops with NewerVersionInstalled once the platform checks have passed.
        /// </summary>
        private          bool                           attemptingToDowngradeBundle;
        /// <summary>
        /// Relation of the last related bundle reported by detection. Upgrade means this run
        /// replaces an existing bundle, which IsBootstrapperUpgrade and the upgrade-specific
        /// branches test.
        /// </summary>
        private          RelationType                   BundleRelationType;
        private          Version                        ExistingPlatformVersion;
        /// <summary>
        /// Set in OnApplyComplete when the engine reports any restart other than None. It turns the
        /// success screen's launch button into a reboot button.
        /// </summary>
        private          bool                           RestartRequired;
        private          int                            userCancelUpgradeTimeWindow = 10; // seconds
        /// <summary>
        /// Zero means no error code has been recorded yet. The common failure method replaces zero
        /// with the generic failure code.
        /// </summary>
        private          int                            _failureCode = 0;
        /// <summary>
        /// Set only by OnLanguageSelected; it makes OnApplyComplete store the chosen print
        /// language.
        /// </summary>
        private          bool                           userDidSetLanguage;

        /// <summary>
        /// The field starts at PleaseWait without going through the setter. The constructor then
        /// assigns PleaseWait through the setter so the matching screen is actually shown.
        /// </summary>
        private InstallationStateType _installationState = InstallationStateType.PleaseWait;

        /// <summary>
        /// Relative to the local application data folder. DoUninstallSupplementary looks for a
        /// manifest in each subdirectory of it.
        /// </summary>
        private const string _componentsFolderPath = "Programs\\Brisavia\\ZalneVikPrint\\Components";
        /// <summary>
        /// Begins with a backslash because it is appended to a directory path by plain string
        /// concatenation.
        /// </summary>
        private const string _manifestFileName = "\\manifest.json";
        /// <summary>
        /// Package ids compared against engine callbacks. The first three also form the list whose
        /// joint presence makes OnDetectComplete open the modify screen when no related bundle
        /// exists.
        /// </summary>
        public const string PJApiServiceUrlAclPackageID = "polyjet_api_service_url_acl";
        public const string SwaiShimID = "swai_shim";
        public const string SwaiMainID = "swai_main";
        public const string DataServiceId = "data_service";
        public const string PJAPIServiceAppName = "PolyJet API Service";
        public const string PJAPIServiceUrlAclAppName = "PolyJet API Service UrlAcl";
        #endregion Private Fields

        /// <summary>
        /// Collaborators are set once in the constructor. InstallerStateData receives every screen
        /// change, progress value and title this class produces.
        /// </summary>
        public IInstallerStateData InstallerStateData { get; private set; }
        private IMainView View { get; set; }
        private IErrorNotifier ErrorNotifier { get; set; }
        private ILaunchState LaunchState { get; set; }
        private IApplicationUtilities ApplicationUtilities { get; set; }
        private IRegistryHelper RegistryHelper { get; set; }
        private IConfigUtils ConfigUtils { get; set; }
        private IAppLauncher AppLauncher { get; set; }


        #region Constructor

        /// <summary>
        /// Wires the instance together: stores collaborators, maps the launch action to
        /// InstallerAction, hooks view buttons and engine callbacks, and builds the UI creator
        /// last. Nothing is detected here; Start must be called afterwards.
        /// </summary>
        public InstallerStateTable(IBootstrapper app, IMainView view, IInstallerStateData installerStateData, IErrorNotifier errorNotifier, IBootstrapperApplicationData bootstrapperApplicationData, ILaunchState launchState, IApplicationUtilities applicationUtilities, IRegistryHelper registryHelper, IConfigUtils configUtils, Dispatcher dispatcher, UiCreatorFactory uiCreatorFactory, IProcessManager procMgr, IAppLauncher appLauncher)
        {
            InstallerBootstrapper = app;

            View = view;
            InstallerStateData = installerStateData;
            ErrorNotifier = errorNotifier;
            BootstrapperApplicationData = bootstrapperApplicationData;
            LaunchState = launchState;
            ApplicationUtilities = applicationUtilities;
            RegistryHelper = registryHelper;
            ConfigUtils = configUtils;
            _procMgr = procMgr;
            AppLauncher = appLauncher;

            // Install, and any launch action other than Uninstall, Modify and Repair, becomes
            // InstallerActionType.Install.
            switch (launchState.Action)
            {
                case LaunchAction.Uninstall:
                    InstallerAction = InstallerActionType.Uninstall;
                    break;
                case LaunchAction.Modify:
                    InstallerAction = InstallerActionType.Modify;
                    break;
                case LaunchAction.Repair:
                    InstallerAction = InstallerActionType.Repair;
                    break;
                default:
                    InstallerAction = InstallerActionType.Install;
                    break;
            }
            attemptingToDowngradeBundle = false;
            _display = LaunchState.Display;
           
            // RegisterHandlers takes an IButtonPresses, so the IMainView passed in also serves as
            // the source of button events.
            RegisterHandlers(view);

            // MainView_Closing refuses to close the window during progress and on some prompts,
            // showing a cancel prompt instead.
            View.Closing += MainView_Closing;
            // A no-cancel launch asks for passive display. If the display state is fixed, the
            // Display setter ignores the request.
            if (LaunchState.NoCancel)
            {
                PassiveUi = true;
            }

            // Example: a no-cancel launch with action Install gives true; the same launch with
            // Uninstall gives false.
            _passiveInstall = PassiveUi && InstallerAction == InstallerActionType.Install;
            // Assigning through the setter shows the please-wait screen, which passive mode shows
            // only for a per-user to per-machine upgrade.
            InstallationState = InstallationStateType.PleaseWait;
            

            // Every engine phase reports back through these handlers. Most of them are
            // Synchronized, so two callbacks never run their bodies on this instance at the same
            // time.
            InstallerBootstrapper.DetectPackageComplete   += OnDetectPackageComplete;
            InstallerBootstrapper.DetectRelatedBundle     += OnDetectRelatedBundle;
            InstallerBootstrapper.DetectRelatedMsiPackage += OnDetectRelatedMsiPackage;
            InstallerBootstrapper.DetectMsiFeature        += OnDetectMsiFeature;
            InstallerBootstrapper.DetectComplete          += OnDetectComplete;
            InstallerBootstrapper.PlanBegin               += OnPlanBegin;
            InstallerBootstrapper.PlanPackageBegin        += OnPlanPackageBegin;
            InstallerBootstrapper.PlanPackageComplete     += OnPlanPackageComplete;
            InstallerBootstrapper.PlanComplete            += OnPlanComplete;
            InstallerBootstrapper.Progress                += OnProgress;
            InstallerBootstrapper.Error                   += OnError;
            InstallerBootstrapper.ResolveSource           += OnResolveSource;
            InstallerBootstrapper.CacheBegin              += OnCacheBegin;
            InstallerBootstrapper.CacheAcquireProgress    += OnCacheAcquireProgress;
            InstallerBootstrapper.CachePackageComplete    += OnCachePackageComplete;
            InstallerBootstrapper.CacheComplete           += OnCacheComplete;
            InstallerBootstrapper.ExecuteBegin            += OnExecuteBegin;
            InstallerBootstrapper.ExecuteProgress         += OnExecuteProgress;
            InstallerBootstrapper.ExecuteMsiMessage       += OnExecuteMsiMessage;
            InstallerBootstrapper.ExecutePackageComplete  += OnExecutePackageComplete;
            InstallerBootstrapper.ApplyComplete           += OnApplyComplete;

            _earlierVersions = new EarlierVersions();

            // Assigned last, once the instance is fully set up. OnPlanComplete uses it to show
            // close-the-app warnings with Try Again and OK handlers.
            _uiCreator = uiCreatorFactory(this, View, InstallerAction, dispatcher);
        }

        #endregion
        

        /// <summary>
        /// Begins detection; results flow through the Detect callbacks into OnDetectComplete. The
        /// callback in DoRemoveOldPerUser calls this again to rerun detection after the per-user
        /// copy is removed.
        /// </summary>
        public void Start()
        {
            this.InstallerBootstrapper.BootstrapperEngine.Detect();
        }

        /// <summary>
        /// Hooks each UI button to its handler. It is called once, from the constructor.
        /// </summary>
        private void RegisterHandlers(IButtonPresses buttonPresses)
        {
            buttonPresses.NextButtonPressed     += OnNextButtonPressed;
            buttonPresses.CloseButtonPressed    += OnCloseButtonPressed;
            buttonPresses.InstallButtonPressed  += OnInstallButtonPressed;
            buttonPresses.RepairButtonPressed   += OnRepairButtonPressed;
            buttonPresses.UninstallButtonPressed += OnUninstallButtonPressed;
            buttonPresses.OpenLogButtonPressed  += OnOpenLogButtonPressed;
            buttonPresses.CancelButtonPressed   += OnCancelButtonPressed;
            buttonPresses.BackButtonPressed     += OnBackButtonPressed;
            buttonPresses.LanguageSelected      += OnLanguageSelected;
            buttonPresses.LaunchButtonPressed   += OnLaunchButtonPressed;
            buttonPresses.RegionSelected        += OnRegionSelected;
        }
        /// <summary>
        /// The setter does nothing when the launch state fixes the display mode, so a later
        /// PassiveUi = false may leave the run passive.
        /// </summary>
        private Display Display
        {
            get
            {
                return _display;
            }
            set
            {
                if (!LaunchState.FixedDisplayState)
                {
                    Log.Standard("Setting Display = " + value.ToString());
                    _display = value;
                }
            }
        }
        /// <summary>
        /// Any display other than Full counts as passive. Setting the current value does nothing;
        /// true selects Passive and false selects Full, both subject to the fixed-state rule in
        /// Display.
        /// </summary>
        public bool PassiveUi
        {
            get
            {
                return Display != Display.Full;
            }
            set
            {
                if (value != PassiveUi)
                {
                    if (value)
                    {
                        Display = Display.Passive;
                    }
                    else
                    {
                        Display = Display.Full;
                    }
                }
            }
        }



        /// <summary>
        /// True only for a passive install launch whose detected related bundle is an upgrade. It
        /// decides whether closing relaunches the app, and it is passed to the error screen.
        /// </summary>
        public bool AutoUpgrade
        {
            get
            {
                return _passiveInstall && IsBootstrapperUpgrade();
            }
        }

        /// <summary>
        /// Asks EarlierVersions whether an install older than the fixed threshold exists.
        /// OnRemoveOlderPJAPIComplete repeats the same check to confirm that the removal worked.
        /// </summary>
        private bool NeedToReplacePJAPI
        {
            get
            {
                return _earlierVersions.OlderPJAPIInstalled(17235969);
            }
        }

        /// <summary>
        /// Returns the same value as NeedToReplacePJAPI. It is passed to the EULA and per-user
        /// confirmation screens and logged on detect.
        /// </summary>
        private bool NeedsElevation
        {
            get
            {
                return NeedToReplacePJAPI;
            }
        }


        /// <summary>
        /// Unlike AutoUpgrade, this reads PassiveUi each time, so dropping out of passive mode
        /// turns it off. OnCacheComplete uses it to decide whether to hold the cancel window open.
        /// </summary>
        private bool PassiveUpgrade
        {
            get
            {
                return IsBootstrapperUpgrade() && ( InstallerAction == InstallerActionType.Install ) && PassiveUi;
            }
        }

        /// <summary>
        /// Meaningful only after detection has reported related bundles, because BundleRelationType
        /// is filled by OnDetectRelatedBundle.
        /// </summary>
        private bool IsBootstrapperUpgrade() {
            return BundleRelationType == RelationType.Upgrade;
        }

        #region Bootstrapper Event Handlers
        private IBootstrapper InstallerBootstrapper { get; set; }

        /// <summary>
        /// -1 means no result yet. OnCloseButtonPressed turns it into 1602, a successful apply sets
        /// 0, and the common failure method sets the generic failure code.
        /// </summary>
        private int _installResult = -1;
        public int InstallResult
        {
            get
            {
                return _installResult;
            }
            private set
            {
                _installResult = value;
            }
        }

        /// <summary>
        /// FailureDisplay is the text shown on the failure screen and passed to the app when it is
        /// relaunched. FailureKey is its localization key, and OnLaunchButtonPressed also tests it.
        /// </summary>
        public string FailureDisplay { get; private set; }
        public string FailureKey { get; private set; }
        public int FailureCode
        {
            get
            {
                return _failureCode;
            }
            private set
            {
                _failureCode = value;
            }
        }
        /// <summary>
        /// Starts true. Some prerequisite failures clear it, and the common failure method
        /// recomputes it from the log path and the cancel flag.
        /// </summary>
        private bool _showLog = true;
        /// <summary>
        /// Reads the engine's WixBundleLog variable. Any exception yields an empty string, which
        /// hides the log link on failure.
        /// </summary>
        private string LogFile
        {
            get
            {
                try
                {
                    return InstallerBootstrapper.BootstrapperEngine["WixBundleLog"];
                }
                catch
                {
                    return "";
                }
            }
        }

        #region Private Properties
        /// <summary>
        /// Set from the launch action in the constructor, then overwritten by the Install, Repair
        /// and Uninstall handlers. Most Show and plan methods branch on it.
        /// </summary>
        private InstallerActionType InstallerAction { get; set; }
        #endregion

        #region Private Fields
        /// <summary>
        /// Target of the Back button. Each prompt sets it to the screen that comes before it.
        /// </summary>
        private InstallationStateType _previousInstallationState = InstallationStateType.LanguagePrompt;
        /// <summary>
        /// Caches each package id's display name for OnExecuteMsiMessage, so the package list is
        /// searched at most once per id.
        /// </summary>
        private Dictionary<string,string> _pkjNames = new Dictionary<string, string>();
        /// <summary>
        /// Set by OnRegionSelected and shown on the EULA screen; null until a region has been
        /// chosen.
        /// </summary>
        private string eulaText;
        /// <summary>
        /// Once true, progress callbacks answer Cancel, and closing the window no longer opens
        /// another prompt.
        /// </summary>
        private bool _userCancelled;
        /// <summary>
        /// Non-null only from the moment a cancel prompt opens until a progress callback has waited
        /// on it; while it exists, cache and MSI-message callbacks block on it.
        /// </summary>
        private AutoResetEvent _userCancelEvent;
        private MessageBox _cancelConfirmBox;
        /// <summary>
        /// The setter is the only path for changing screens: it stores the new state and calls the
        /// matching Show method. Several Show methods assign the state again, so one assignment can
        /// pass through several states, and the final log line reports the last one.
        /// UninstallingOlderPJAPI shares the progress screen.
        /// </summary>
        public InstallationStateType InstallationState {
            get
            {
                return _installationState;
            }
            private set
            {
                Log.Verbose("Installation State was "+_installationState.ToString());
                Log.Verbose("InstallerAction = " + InstallerAction.ToString());
                _installationState = value;
                switch (_installationState)
                {
                    case InstallationStateType.WaitingForAppToClose:
                        ShowWaitingForAppToClose();
                        break;
                    case InstallationStateType.PleaseWait:
                        ShowPleaseWait();
                        break;
                    case InstallationStateType.Preparing:
                        ShowPreparing();
                        break;
                    case InstallationStateType.LanguagePrompt:
                        ShowInstallerLanguagePrompt();
                        break;
                    case InstallationStateType.RegionPrompt:
                        ShowInstallerRegionPrompt();
                        break;
                    case InstallationStateType.EULAPrompt:
                        ShowInstallerEULAPrompt(eulaText);
                        break;
                    case InstallationStateType.ConfirmUninstallPerUser:
                        ShowInstallerConfirmUninstallPerUserPrompt();
                        break;
                    case InstallationStateType.ModifyPrompt:
                        ShowInstallerModifyPrompt();
                        break;
                    case InstallationStateType.UninstallingPerUser:
                        ShowInstallerUninstallingPerUser();
                        break;
                    case InstallationStateType.UninstallingOlderPJAPI:
                    case InstallationStateType.Progress:
                        ShowInstallerProgress();
                        break;
                    case InstallationStateType.Success:
                        ShowInstallerSucceeded();
                        break;
                    case InstallationStateType.Failure:
                        ShowInstallerFailed();
                        break;
                    default:
                        break;
                }
                Log.Verbose("Installation State = " + _installationState.ToString());
            }
        }

        private void ShowWaitingForAppToClose()
        {
            InstallerStateData.ShowWaitingForAppToClose();
        }

        private void ShowPleaseWait()
        {
            // hideClose is true when a per-user install is being moved to per-machine. The screen
            // is then shown even in passive mode, with the close button hidden.
            bool hideClose = ApplicationUtilities.AttemptingToUpgradeFromPerUserToPerMachine(InstallerBootstrapper.IsPerMachine());
            Log.Verbose("ShowPleaseWait hideClose = " + hideClose.ToString() + ", PassiveUi = " + PassiveUi.ToString());
            if (!PassiveUi || hideClose)
            {
                InstallerStateData.ShowPleaseWait(hideClose);
            }
        }

        private void ShowPreparing()
        {
            // Only an install that upgrades an existing bundle adds the no-cancel warning as its
            // second line; the other actions pass an empty string.
            switch (InstallerAction)
            {
                case InstallerActionType.Install:
					if (IsBootstrapperUpgrade())
					{
						InstallerStateData.ShowPreparing(View.GetLocalString("PreparingUpgrade"), View.GetLocalString("WarnNoCancelDuringInstallation"));
					}
					else
					{
						InstallerStateData.ShowPreparing(View.GetLocalString("PreparingInstall"), "");
					}
                    break;
                case InstallerActionType.Uninstall:
                    InstallerStateData.ShowPreparing(View.GetLocalString("PreparingUninstall"), "");
                    break;
                case InstallerActionType.Modify:
                    InstallerStateData.ShowPreparing(View.GetLocalString("PreparingModify"), "");
                    break;
                case InstallerActionType.Repair:
                    InstallerStateData.ShowPreparing(View.GetLocalString("PreparingRepair"), "");
                    break;
            }
        }

        private void ShowInstallerLanguagePrompt()
        {
            // Passive mode skips the language screen by moving straight to RegionPrompt, which
            // chains onward in turn.
            if (PassiveUi)
            {
                InstallationState = InstallationStateType.RegionPrompt;
            }
            else
            {
                View.FillLanguagesInfo();
                InstallerStateData.ShowLanguageSelection();
            }
        }
        
        private void ShowInstallerRegionPrompt()
        {
            // In passive mode this jumps to EULAPrompt, whose Show method starts the install, so a
            // passive run goes language, region, EULA, install without showing a prompt.
            _previousInstallationState = InstallationStateType.LanguagePrompt;
            
            if (PassiveUi)
            {
                InstallationState = InstallationStateType.EULAPrompt;
            }
            else
            {
                View.FillRegionsInfo();
                InstallerStateData.ShowRegionSelection();
            }
        }

        /// <summary>
        /// Switches to full display so the user can see a prompt or a failure, subject to the
        /// fixed-display rule in Display.
        /// </summary>
        private void dropOutOfPassiveMode()
        {
            if (PassiveUi)
            {
                Log.Standard("Dropping out of passive mode to allow user to confirm they want to uninstall per-user for per-machine");
                PassiveUi = false;
            }
        }

        /// <summary>
        /// Passive mode starts the install here, as if Install had been pressed. In full mode, a
        /// null EULA text (no region chosen yet) sends the user back to the region prompt instead.
        /// </summary>
        private void ShowInstallerEULAPrompt(string eulaText)
        {
            _previousInstallationState = InstallationStateType.RegionPrompt;
            if (PassiveUi) {
                Log.Standard("passively installing");
                OnInstallButtonPressed(this, new EventArgs());
            }
            else
            {
                if (eulaText != null)
                {
                    InstallerStateData.ShowEULA(InstallerBootstrapper.InstalledProductName, eulaText, NeedsElevation, LaunchState.SkipChecks);
                }
                else
                {
                    InstallationState = InstallationStateType.RegionPrompt;
                }
            }
        }
        private void ShowInstallerConfirmUninstallPerUserPrompt()
        {
            // Shows the confirmation first, then leaves passive mode so the user can answer it.
            InstallerStateData.ShowConfirmUninstallPerUserPrompt(InstallerBootstrapper.InstalledProductName, NeedsElevation);
            dropOutOfPassiveMode();
        }
        private void ShowInstallerModifyPrompt()
        {
            InstallerStateData.ShowModify(InstallerBootstrapper.InstalledProductName, true);
            // Passive runs answer the modify screen at once: a Repair launch repairs, and every
            // other launch action, Modify included, uninstalls.
            if (PassiveUi)
            {
                if (LaunchState.Action == LaunchAction.Repair)
                {
                    OnRepairButtonPressed(this, new EventArgs());
                }
                else
                {
                    OnUninstallButtonPressed(this, new EventArgs());
                }
            }
        }


        private void ShowInstallerUninstallingPerUser()
        {
            Log.Standard("Uninstalling per-user");
            InstallerStateData.ShowUninstallingPerUser(InstallerBootstrapper.InstalledProductName);
        }

        private void ShowInstallerProgress()
        {
            switch (InstallerAction)
            {
                case InstallerActionType.Install:
                    InstallerStateData.ShowProgress(View.GetLocalString("InstallingProduct"));
                    break;
                case InstallerActionType.Uninstall:
                    InstallerStateData.ShowProgress(View.GetLocalString("UninstallingProduct"));
                    break;
                case InstallerActionType.Modify:
                    InstallerStateData.ShowProgress(View.GetLocalString("ModifyingProduct"));
                    break;
                case InstallerActionType.Repair:
                    InstallerStateData.ShowProgress(View.GetLocalString("RepairingProduct"));
                    break;
            }
        }

        /// <summary>
        /// Only a successful install offers the launch button, and only when AppLauncher can
        /// launch. A required restart relabels that button as reboot and adds a restart line.
        /// </summary>
        private void ShowInstallerSucceeded()
        {
            HideCancelButton();
            string restartRequiredMessage = "";
            if (RestartRequired)
            {
                restartRequiredMessage = View.GetLocalString("RestartRequired");
                InstallerStateData.LaunchButtonText = View.GetLocalString("Reboot");
            }
            switch (InstallerAction)
            {
                case InstallerActionType.Install:
                    InstallerStateData.ShowFinished(View.GetLocalString("InstallationSuccessful"), restartRequiredMessage, AppLauncher.CanLaunch());
                    break;
                case InstallerActionType.Uninstall:
                    InstallerStateData.ShowFinished(View.GetLocalString("UninstallationSuccessful"), restartRequiredMessage, false);
                    break;
                case InstallerActionType.Modify:
                    InstallerStateData.ShowFinished(View.GetLocalString("ModificationSuccessful"), restartRequiredMessage, false);
                    break;
                case InstallerActionType.Repair:
                    InstallerStateData.ShowFinished(View.GetLocalString("RepairSuccessful"), restartRequiredMessage, false);
                    break;
            }
            // Passive runs close themselves straight away, except when this run migrates a
            // per-user install to per-machine, which waits for the user.
            if (PassiveUi && !manualUpdateFromPerUserToPerMachine)
            {
                OnCloseButtonPressed(this, new EventArgs());
            }
        }

        private void ShowInstallerFailed()
        {
            // Failure always tries to leave passive mode first so the error is visible. The title
            // key depends on the action, and AutoUpgrade and the existing version are passed
            // along.
            dropOutOfPassiveMode();
            Log.Standard("Installer Failed: " + FailureDisplay + ", is part of autougrade: " + AutoUpgrade);
            HideCancelButton();
            switch (InstallerAction)
            {
                case InstallerActionType.Install:
                    InstallerStateData.ShowError("FailedToInstallProduct", FailureKey, FailureDisplay, FailureCode,
                        ExistingPlatformVersion, _showLog, AutoUpgrade);
                    break;
                case InstallerActionType.Uninstall:
                    InstallerStateData.ShowError("FailedToUninstallProduct", FailureKey, FailureDisplay, FailureCode,
                        ExistingPlatformVersion, _showLog, AutoUpgrade);
                    break;
                case InstallerActionType.Modify:
                    InstallerStateData.ShowError("FailedToModifyProduct", FailureKey, FailureDisplay, FailureCode,
                        ExistingPlatformVersion, _showLog, AutoUpgrade);
                    break;
                case InstallerActionType.Repair:
                    InstallerStateData.ShowError("FailedToRepairProduct", FailureKey, FailureDisplay, FailureCode,
                        ExistingPlatformVersion, _showLog, AutoUpgrade);
                    break;
            }
        }

        /// <summary>
        /// Records each package's detected state in BootstrapperApplicationData, the shared store
        /// that OnDetectComplete and OnPlanComplete later query.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void OnDetectPackageComplete(object sender, DetectPackageCompleteEventArgs e)
        {
            Log.Verbose("DetectPackageComplete");
            Log.Verbose(" PackageId = " + e.PackageId);
            Log.Verbose(" State = " + e.State.ToString());
            BootstrapperApplicationData.SetPackageState(e.PackageId, e.State);
        }
        
        /// <summary>
        /// Each call overwrites the version, relation and downgrade flag, so with several related
        /// bundles the last one reported decides. Example: an upgrade reported after a downgrade
        /// leaves attemptingToDowngradeBundle false.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void OnDetectRelatedBundle(object sender, DetectRelatedBundleEventArgs e)
        {
            Log.Verbose("DetectRelatedBundle");
            Log.Verbose(" Operation " + e.Operation.ToString());
            Log.Verbose(" ProductCode " + e.ProductCode);
            Log.Verbose(" BundleTag " + e.BundleTag);
            Log.Verbose(" PerMachine " + e.PerMachine.ToString());
            Log.Verbose(" RelationType " + e.RelationType.ToString());
            Log.Verbose(" Version " + e.Version?.ToString());
            ExistingPlatformVersion = e.Version;
            BundleRelationType = e.RelationType;
            attemptingToDowngradeBundle = e.Operation == RelatedOperation.Downgrade;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        private void OnDetectRelatedMsiPackage(object sender, DetectRelatedMsiPackageEventArgs e)
        {
            Log.Verbose("DetectRelatedMsiPackage");
            Log.Verbose(" PackageId: " + e.PackageId);
            Log.Verbose(" PerMachine: " + e.PerMachine.ToString());
            _relatedMsiPackages.Add(e.PackageId);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        private void OnDetectMsiFeature(object sender, DetectMsiFeatureEventArgs e)
        {
            Log.Verbose("DetectMsiFeature");
        }


        /// <summary>
        /// Not Synchronized. Checks run in a fixed order, and the first failure sets
        /// InstallationState to Failure directly, leaving InstallResult at -1. The per-user,
        /// per-machine and other-product checks run unless SkipChecks is set; the 64-bit, OS, .NET
        /// and downgrade checks always run. If everything passes, it picks the first screen.
        /// </summary>
        private void OnDetectComplete(object sender, DetectCompleteEventArgs e)
        {
            try
            {
                Log.Verbose("DetectComplete");
                Log.Verbose("NeedsElevation: " + NeedsElevation.ToString());
                Log.Verbose("PassiveUi: " + PassiveUi.ToString());
                Log.Verbose("BootstrapperApplication.Command.Action: " + LaunchState.Action.ToString());
                Log.Verbose("NeedToReplacePJAPI: " + NeedToReplacePJAPI.ToString());
                Log.Verbose("_earlierVersions.PJAPIInstalled: " + _earlierVersions.PJAPIInstalled.ToString());

                // A per-machine bundle that finds a per-user install marks this run as a
                // migration. That flag later stops passive runs from auto-closing or relaunching
                // the app.
                if (ApplicationUtilities.MivovexIsInstalledPerUser() && InstallerBootstrapper.IsPerMachine())
                {
                    manualUpdateFromPerUserToPerMachine = true;
                    InstallerStateData.MigrationInstall = true;
                }
                // Only relaunched processes wait for a debugger here.
                if (LaunchState.IsRelaunch)
                {
                    ApplicationUtilities.WaitForDebugger("OnDetectComplete()");
                }
                if (!LaunchState.SkipChecks)
                {
                    // if the app is being installed is elevated mode, check with other users for per-user that
                    // we don't remove their per-user installations without their consent
                    if ((LaunchState.Action == LaunchAction.Install) && ApplicationUtilities.MivovexIsInstalledPerUser() && InstallerBootstrapper.IsPerMachine() && !InstallerBootstrapper.LaunchState.IsRelaunch)
                    {
                        // The elevated copy of this installer writes other users' per-user
                        // installs to a temp file and exits. A null return means elevation was
                        // refused; otherwise the returned id is used to read that file.
                        int? parentPid = ApplicationUtilities.TryRelaunchElevated();
                        if (parentPid == null)
                        {
                            FailureKey = "UacCancelledByUser";
                            FailureDisplay = View.GetLocalString(FailureKey);
                            FailureCode = (int)MsiErrorCodes.Reason.UacCancelledByUser; // exit code 4001
                            InstallationState = InstallationStateType.Failure;
                            return;
                        }
                        else
                        {
                            List<string> perUserInstalledSids = ApplicationUtilities.ReadOtherUsersWithPerUserFromTemp(parentPid.Value);
                            // Any other user with a per-user install blocks the run. Their names
                            // are appended under the message as a numbered list.
                            if (perUserInstalledSids.Count > 0)
                            {
                                Log.Verbose("Other users have per-user installed, cannot proceed");
                                FailureKey = "OtherUsersWithPerUser";
                                string errorMsg = View.GetLocalString(FailureKey);
                                string numberedUsernames = ApplicationUtilities.GetNumberedStringFromListOfStrings(perUserInstalledSids);
                                FailureDisplay = errorMsg + "\n" + numberedUsernames;
                                FailureCode = 0x0668;
                                InstallationState = InstallationStateType.Failure;
                                return;
                            }
                        }
                    }
                    // The elevated relaunch side of the check above: it writes the list for the
                    // parent process and exits with 0 without going any further.
                    if (InstallerBootstrapper.IsPerMachine() && LaunchState.IsRelaunch)
                    {
                        Log.Verbose("Checking if other users have per-user installed");
                        ApplicationUtilities.WriteOtherUsersWithPerUserToTemp(LaunchState.ParentUsername);
                        ApplicationUtilities.ExitGracefully(0);
                    }

                    // A per-user copy for this user with no cached installer blocks the move to
                    // per-machine. A move from per-machine to per-user is always refused.
                    if ((LaunchState.Action == LaunchAction.Install) && ApplicationUtilities.AttemptingToUpgradeFromPerUserToPerMachine(InstallerBootstrapper.IsPerMachine()) && ApplicationUtilities.PerUserInstalledForCurrentUser() && ( !ApplicationUtilities.CurrentUserHasCachedInstaller() ))
                    {
                        FailureKey = "AttemptingToUpgradeFromPerUserToPerMachineNoCache";
                        FailureDisplay = View.GetLocalString(FailureKey);
                        FailureCode = 0x0668;
                        InstallationState = InstallationStateType.Failure;
                        return;
                    }
                    else if ((LaunchState.Action == LaunchAction.Install) && ApplicationUtilities.AttemptingToUpgradeFromPerMachineToPerUser(InstallerBootstrapper.IsPerMachine())) {
                        FailureKey = "AttemptingToUpgradeFromPerMachineToPerUser";
                        FailureDisplay = View.GetLocalString(FailureKey);
                        FailureCode = 0x0668;
                        InstallationState = InstallationStateType.Failure;
                        return;
                    }
                    else if (LaunchState.Action == LaunchAction.Install &&
                        ApplicationUtilities.IsCloudAgentBundleInstalled() &&
                        ApplicationUtilities.GetCloudAgentVersion() < new Version(2, 0, 0, 0))
                    {
                        PassiveUi = false;
                        FailureKey = "OtherProductVersionIncompatible";
                        FailureDisplay = View.GetLocalString(FailureKey,
                            new Dictionary<string, string>() {{"_OTHERPRODUCTNAME_", "ZalneVik Print Server"} }) + "\n\n"
                            + View.GetLocalString("ContactSupportIssues");
                        FailureCode = (int)MsiErrorCodes.Reason.IncompatibleProductInstalled; // exit code 4000
                        InstallationState = InstallationStateType.Failure;
                        return;
                    }
                }
                if (!ApplicationUtilities.Is64BitOperatingSystem)
                {
                    // Clearing _showLog hides the log link on the failure screen. The OS and .NET
                    // checks below do the same and also force full display.
                    _showLog = false;
                    FailureKey = "ProductNotCompatible32Bit";
                    FailureDisplay = View.GetLocalString(FailureKey);
                    FailureCode = (int)MsiErrorCodes.Reason.HardwareNotSupported;
                    InstallationState = InstallationStateType.Failure;
                    return;
                }
                else if (!ApplicationUtilities.IsOSSupported)
                {
                    // Upgrades get their own key, which OnLaunchButtonPressed checks so that it
                    // can relaunch the app with auto-update disabled.
                    if (IsBootstrapperUpgrade())
                    {
                        FailureKey = "OSNotSupportedUpgrade";
                    }
                    else
                    {
                        FailureKey = "OSNotSupported";
                    }
                    PassiveUi = false;
                    _showLog = false;
                    FailureDisplay = View.GetLocalString(FailureKey);
                    FailureCode = (int)MsiErrorCodes.Reason.IncompatibleOperatingSystem;
                    InstallationState = InstallationStateType.Failure;
                    return;
                }
                else if (!ApplicationUtilities.IsDontNet462OrLaterInstalled)
                {
                    FailureKey = "DotNet462NotInstalled";
                    PassiveUi = false;
                    _showLog = false;
                    FailureDisplay = View.GetLocalString(FailureKey);
                    FailureCode = (int)MsiErrorCodes.Reason.MissingDotNet462;
                    InstallationState = InstallationStateType.Failure;
                    return;
                }
                else if (attemptingToDowngradeBundle)
                {
                    FailureKey = "NewerVersionInstalled";
                    FailureDisplay = View.GetLocalString(FailureKey);
                    FailureCode = (int)MsiErrorCodes.Reason.GenericFailure; // exit code 1603
                    InstallationState = InstallationStateType.Failure;
                    return;
                }

                // If the initial plan will be to modify
                // initial Plan will be to modify instead of install
                List<string> IDs = new List<string>() { PJApiServiceUrlAclPackageID, SwaiShimID, SwaiMainID };
                // A Modify, Repair or Uninstall launch, or an unrelated bundle that finds all
                // three listed packages present, opens the modify screen. Otherwise the language
                // screen is skipped when the view already took a language from user config.
                if (
                    LaunchState.Action == LaunchAction.Modify ||
                    LaunchState.Action == LaunchAction.Repair ||
                    LaunchState.Action == LaunchAction.Uninstall ||
                    ( BundleRelationType == RelationType.None && BootstrapperApplicationData.AllPackagesPresent(IDs) ) ) // for developer drag and drop installer after install
                {
                    InstallationState = InstallationStateType.ModifyPrompt;
                } else if (View.GotLangaugeFromUserConfig)
                {
                    InstallationState = InstallationStateType.RegionPrompt;
                }
                else
                {
                    InstallationState = InstallationStateType.LanguagePrompt;
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is kept; FailureKey keeps whatever value it already
                // had.
                Log.Error(" Detect failed ", ex);
                FailureDisplay = ex.Message;
                ShowFailureStateAndSendRaygun();
            }
        }

        /// <summary>
        /// Set when planning starts; OnCacheComplete measures the passive-upgrade cancel window
        /// from this time.
        /// </summary>
        private DateTime planBeginTime;
        private bool manualUpdateFromPerUserToPerMachine; // if the user has selected elevate and install per-machine to do this update

        [MethodImpl(MethodImplOptions.Synchronized)]
        private void OnPlanBegin(object sender, PlanBeginEventArgs e)
        {
            Log.Verbose("PlanBegin");
            Log.Verbose(" PackageCount = " + e.PackageCount.ToString());
            // Every plan, whatever the action, shows the Preparing screen. OnPlanComplete may
            // restore this state after waiting for the app to exit.
            planBeginTime = DateTime.Now;
            InstallationState = InstallationStateType.Preparing;
        }

        /// <summary>
        /// Adjusts the engine's request package by package. The two listed packages are set to
        /// Absent in every plan before any other rule applies. On uninstall, an upgrade keeps one
        /// package and a per-user bundle defers to reference counts; a per-machine uninstall keeps
        /// the engine's choice.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void OnPlanPackageBegin(object sender, PlanPackageBeginEventArgs e)
        {
            Log.Verbose("PlanPackageBegin");
            Log.Verbose(" PackageId = " + e.PackageId);
            Log.Verbose(" State = " + e.State.ToString());
            if(e.PackageId == SwaiShimID || e.PackageId == SwaiMainID)
            {
                e.State = RequestState.Absent;
            }
            if (InstallerAction == InstallerActionType.Uninstall)
            {
                Log.Verbose("Planning uninstall for " + e.PackageId);
                if (IsBootstrapperUpgrade())
                {
                    PlanUninstallAsPartOfUpgradeForPackage(e);
                    return;
                }
                else if (!InstallerBootstrapper.IsPerMachine())
                {
                    PlanRefCountForPackage(e);
                    return;
                }
            }
            else if (InstallerAction == InstallerActionType.Install && IsBootstrapperUpgrade())
            {
                Log.Verbose("Planning install for " + e.PackageId);
                PlanInstallAsPartOfUpgradeForPackage(e);
            }
        }

        /// <summary>
        /// Setting None leaves the URL ACL package in place when an upgrade uninstalls the old
        /// bundle; every other package keeps the engine's request.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void PlanUninstallAsPartOfUpgradeForPackage(PlanPackageBeginEventArgs e)
        {
            Log.Verbose(" as part of upgrade");
            if (e.PackageId == PJApiServiceUrlAclPackageID)
            {
                Log.Verbose("  Same version upgrade detected, do not remove " + e.PackageId );
                e.State = RequestState.None;
            }
        }

        /// <summary>
        /// Only logs; during an upgrade, install requests are left as the engine planned them.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void PlanInstallAsPartOfUpgradeForPackage(PlanPackageBeginEventArgs e)
        {
            Log.Verbose(" as part of upgrade");
        }

        /// <summary>
        /// Reads the registry reference count for the package's upgrade code. Example: a count of 2
        /// means another installer still uses it, so the request becomes None. With a count of 1 or
        /// less, a whitelisted package the engine already planned as None is queued by upgrade code
        /// for ForceUninstallUpgradedProducts after the apply.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void PlanRefCountForPackage(PlanPackageBeginEventArgs e)
        {
            BootstrapperApp.BootstrapperApplicationData.Package package = BootstrapperApplicationData.GetPackage(e.PackageId);
            int refCount = RegistryHelper.GetInstallerReferenceCount(package.UpgradeCode);
            if (refCount > 1)
            {

                Log.Verbose(" Depending package detected (reference count " + refCount.ToString() + ") will not remove " + package.DisplayName);
                e.State = RequestState.None;
            }
            else if (e.State == RequestState.None && RegistryHelper.ForceUninstallablePackagesWhiteList.Contains(e.PackageId))
            {
                RegistryHelper.ForceUninstallPackageList.Add(package.UpgradeCode);
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        private void OnPlanPackageComplete(object sender, PlanPackageCompleteEventArgs e)
        {
            Log.Verbose("PlanPackageComplete");
            Log.Verbose(" PackageId = " + e.PackageId);
            Log.Verbose(" Execute = " + e.Execute.ToString());
            Log.Verbose(" Requested = " + e.Requested.ToString());
            Log.Verbose(" Rollback = " + e.Rollback.ToString());
            Log.Verbose(" State = " + e.State.ToString());
        }
        
        /// <summary>
        /// Last gate before Apply. An install fails if any package is obsolete compared with what
        /// is installed. It then checks, in order: the host application running while the add-in is
        /// installed, the product running for another user, and the product running for this user.
        /// Only the last case waits; the first two show a warning whose Try Again re-plans and
        /// whose OK returns to a prompt.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void OnPlanComplete(object sender, PlanCompleteEventArgs e)
        {
            Log.Verbose("PlanComplete");
            Log.Verbose(" Status = " + e.Status.ToString());

            try {
                if (InstallerAction == InstallerActionType.Install)
                {
                    foreach (BootstrapperApp.BootstrapperApplicationData.Package package in BootstrapperApplicationData.GetPackages())
                    {
                        if (package.State.IsObsolete())
                        {
                            Log.Error(" Failing installation: the package " + package.DisplayName + " is obsolete compared to what's already installed");
                            throw new TranslatableException(View.GetLocalString("PackageDowngradeError"));
                        }
                    }
                }
                
                // The running host application blocks the run only when the add-in is installed.
                swaiToBeUninstalled = ApplicationUtilities.SwaiIsInstalled;
                if (ApplicationUtilities.SolidworksIsRunning && swaiToBeUninstalled)
                {
                    _uiCreator.ShowWarning("CloseAppBeforeInstalling", "SOLIDWORKS", new RoutedEventHandler(TryAgainButton_Click), new RoutedEventHandler(OkButton_Click));
                }
                else if (_procMgr.IsRunningForAnotherUser(InstallerBootstrapper.ProcessName))
                {
                    _uiCreator.ShowWarning("CloseAppBeforeInstalling_AnotherUser", InstallerBootstrapper.InstalledProductName, new RoutedEventHandler(TryAgainButton_Click), new RoutedEventHandler(OkButton_Click));
                } else if (_procMgr.IsRunning(InstallerBootstrapper.ProcessName))
                {
                    // Remembers Preparing so it can be restored after the wait screen.
                    _previousInstallationState = InstallationState;
                    InstallationState = InstallationStateType.WaitingForAppToClose;

                    // Waits up to 10 seconds for the app to exit. A timeout, or a failed plan
                    // status after the exit, shows the close-app warning instead of applying.
                    if (_procMgr.WaitForExit(InstallerBootstrapper.ProcessName, timeoutMs: 10000) && e.Status >= 0)
                    {
                        InstallationState = _previousInstallationState;
                        // When moving this user's per-user copy to per-machine, that copy is
                        // removed first and detection restarts, instead of applying now.
                        if (ApplicationUtilities.AttemptingToUpgradeFromPerUserToPerMachine(InstallerBootstrapper.IsPerMachine()) && ApplicationUtilities.PerUserInstalledForCurrentUser()) {
                            DoRemoveOldPerUser();
                        } else {
                            InstallerBootstrapper.BootstrapperEngine.Apply(IntPtr.Zero);
                        }
                    }
                    else
                    {
                        _uiCreator.ShowWarning("CloseAppBeforeInstalling", InstallerBootstrapper.InstalledProductName, new RoutedEventHandler(TryAgainButton_Click), new RoutedEventHandler(OkButton_Click));
                    }
                }
                else if (e.Status >= 0)
                {
                    if (ApplicationUtilities.AttemptingToUpgradeFromPerUserToPerMachine(InstallerBootstrapper.IsPerMachine()) && ApplicationUtilities.PerUserInstalledForCurrentUser())
                    {
                        DoRemoveOldPerUser();
                    }
                    else
                    {
                        InstallerBootstrapper.BootstrapperEngine.Apply(IntPtr.Zero);
                    }
                }
                else
                {
                    // A negative plan status becomes a Win32Exception, so its system message
                    // reaches FailureDisplay.
                    throw new Win32Exception(e.Status);
                }
            } catch (Exception ex) {
                Log.Error(" Installation failed:", ex);
                FailureDisplay = ex.Message;
                ShowFailureStateAndSendRaygun();
            }
        }
        
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void OnCacheBegin(object sender, CacheBeginEventArgs e)
        {
            Log.Verbose("CacheBegin");
        }
        
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void OnCachePackageComplete(object sender, CachePackageCompleteEventArgs e)
        {
            Log.Verbose("OnCachePackageComplete");
            Log.Verbose(" PackageId = " + e.PackageId);
            Log.Verbose(" Result = " + e.Result.ToString());
            Log.Verbose(" Status = " + e.Status.ToString());
        }

        /// <summary>
        /// While a cancel prompt is open, this engine callback blocks, still holding the instance
        /// lock, until the prompt closes. It then answers Cancel if the user chose Yes. The event
        /// is dropped after one wait.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void OnCacheAcquireProgress(object sender, CacheAcquireProgressEventArgs e)
        {
            Log.Verbose("CacheAcquireProgress");
            Log.Verbose(" OverallPercentage = " + e.OverallPercentage.ToString());
            Log.Verbose(" PackageOrContainerId = " + e.PackageOrContainerId);
            Log.Verbose(" PayloadId = " + e.PayloadId);
            Log.Verbose(" Progress = " + e.Progress.ToString());
            Log.Verbose(" Total = " + e.Total.ToString());
            if (_userCancelEvent != null)
            {
                _userCancelEvent.WaitOne();
                _userCancelEvent = null;
            }
            if (_userCancelled)
            {
                e.Result = Result.Cancel;
            }
        }

        /// <summary>
        /// In a passive upgrade, holds caching until userCancelUpgradeTimeWindow seconds have
        /// passed since planning began, checking every 50 ms. This gives the user time to cancel
        /// before packages execute, because the cancel button is disabled from then on.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void OnCacheComplete(object sender, CacheCompleteEventArgs e)
        {
            Log.Verbose("CacheComplete");
            Log.Verbose("  time from beginning planning to finishing caching: " + (DateTime.Now-planBeginTime).Seconds + " seconds");
            if (PassiveUpgrade)
            {
                while ((DateTime.Now - planBeginTime).Seconds < userCancelUpgradeTimeWindow)
                {
                    Log.Verbose("  allowing user " + userCancelUpgradeTimeWindow + " seconds to cancel. " + (DateTime.Now - planBeginTime).Seconds +" seconds have elapsed.");
                    Thread.Sleep(50);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        private void OnExecuteBegin(object sender, ExecuteBeginEventArgs e)
        {
            Log.Verbose("ExecuteBegin");
            Log.Verbose("  PackageCount = " + e.PackageCount.ToString());
            // From here the progress screen is shown. During an upgrade the cancel button is also
            // disabled, so the user cannot trigger a rollback that could break the old
            // installation.
            InstallationState = InstallationStateType.Progress;
            if (IsBootstrapperUpgrade())
            {
                Log.Verbose("Installer has begun executing packages. Disabling the Cancel button to prevent the user from breaking her old installation with rollback.");
                InstallerStateData.CancelButtonEnabled = false;
            }
        }

        /// <summary>
        /// Uses the same cancel wait as OnCacheAcquireProgress, then sets the title to the
        /// localized action plus the package's display name, falling back to the raw id. Example:
        /// the key Installing and a package named Core give the localized word for Installing
        /// followed by Core.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void OnExecuteMsiMessage(object sender, ExecuteMsiMessageEventArgs e)
        {            
            Log.Verbose("ExecuteMsiMessage");
            Log.Verbose(" Message = " + e.Message);
            Log.Verbose(" PackageId = " + e.PackageId);
            Log.Verbose(" MessageType = " + e.MessageType.ToString());
            Log.Verbose(" DisplayParameters = " + e.DisplayParameters.ToString());
            if (_userCancelEvent != null)
            {
                _userCancelEvent.WaitOne();
                _userCancelEvent = null;
            }
            if (_userCancelled)
            {
                e.Result = Result.Cancel;
            }


            if (!_pkjNames.Keys.Contains(e.PackageId))
            {
                foreach (var package in BootstrapperApplicationData.GetPackages())
                {
                    if (e.PackageId == package.Id)
                    {
                        _pkjNames[e.PackageId] = package.DisplayName;
                        break;
                    }
                }
                if (!_pkjNames.Keys.Contains(e.PackageId))
                {
                    _pkjNames[e.PackageId] = e.PackageId;
                }
            }

            InstallerStateData.TitlePre = View.GetLocalString(_installerActionString) + " " + _pkjNames[e.PackageId];
        }
        
        /// <summary>
        /// Pushes the overall percentage to the view and answers Cancel on every tick once the user
        /// has confirmed cancel; unlike the cache and message callbacks, it does not wait on the
        /// cancel event.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void OnExecuteProgress(object sender, ExecuteProgressEventArgs e)
        {
            InstallerStateData.InstallationProgress = e.OverallPercentage;
            if (_userCancelled)
            {
                e.Result = Result.Cancel;
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        private void OnProgress(object sender, ProgressEventArgs e)
        {
            Log.Verbose("Progress");
            Log.Verbose(" OverallPercentage = " + e.OverallPercentage.ToString());
            Log.Verbose(" ProgressPercentage = " + e.ProgressPercentage.ToString());
        }
        
        /// <summary>
        /// Asks the engine to download only when the local file is missing and a download source is
        /// known. Otherwise the engine's default result stands.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void OnResolveSource(object sender, ResolveSourceEventArgs e)
        {
            Log.Verbose("Resolving Package " + e.PackageOrContainerId);
            if (!File.Exists(e.LocalSource) && !string.IsNullOrEmpty(e.DownloadSource))
            {
                Log.Verbose("Downloading file: " + e.DownloadSource);
                e.Result = Result.Download;
            }
        }
        
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void OnExecutePackageComplete(object sender, ExecutePackageCompleteEventArgs e)
        {
            Log.Verbose("OnExecutePackageComplete");
            Log.Verbose(" PackageId = " + e.PackageId);
            Log.Verbose(" Result = " + e.Result.ToString());
            Log.Verbose(" Status = " + e.Status.ToString());
            Log.Verbose(" Restart = " + e.Restart.ToString());
        }

        /// <summary>
        /// Each error overwrites the code and message, so the failure screen and OnApplyComplete
        /// see the last error reported.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void OnError(object sender, Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ErrorEventArgs e)
        {
            Log.Error("MSI Error: " + e.ErrorMessage + "Error code " + e.ErrorCode);
            FailureCode = e.ErrorCode;
            FailureDisplay = e.ErrorMessage;
        }



        /// <summary>
        /// Three known statuses become localized failures, and any other non-zero status becomes a
        /// Win32Exception. A zero status runs the post-apply steps and then shows success.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void OnApplyComplete(object sender, ApplyCompleteEventArgs e)
        {
            Log.Verbose("ApplyComplete");
            Log.Verbose(" Result = " + e.Result.ToString());
            Log.Verbose(" Restart = " + e.Restart.ToString());
            // Example: status 0x80070643 logs a high word of 32775 and a low word of 1603.
            Log.Verbose(String.Format(" Status error = 0x{0:x8} = {1}:{2} http://bit.ly/windows-error-codes", e.Status, (uint)( e.Status >> 16) & 0xffff, e.Status & 0xffff));

            Log.Verbose(String.Format(" MSI error = 0x{0:x8} = {1} http://bit.ly/msi-error-codes", FailureCode, (uint)FailureCode));

            try {
                switch ((uint)e.Status)
                {
                    case 0x80070070: // disk full; it cannot be told apart from a lack of system resources, so out of disk space is reported
                        throw new TranslatableException(View.GetLocalString("OutOfDiskSpace"));
                    case 0x80070643: // fatal error during installation
                        throw new TranslatableException(View.GetLocalString("GenericFailureMessage"));
                    case 0x80072EE7: // server name could not be resolved
                        throw new TranslatableException(View.GetLocalString("NoInternet"));
                    default:
                        if (e.Status != 0)
                        {
                            throw new Win32Exception(e.Status);
                        }
                        else
                        {
                            // Reference counting and forced removal apply only to per-user
                            // bundles, matching PlanRefCountForPackage, which filled the
                            // forced-removal list.
                            if (!InstallerBootstrapper.IsPerMachine())
                            {
                                UpdatePackageReferenceCounters();
                                ForceUninstallUpgradedProducts();
                            }

                            // The language is written when the user picked one, or on a passive
                            // fresh install, using whatever SelectedLanguageTag holds.
                            if (userDidSetLanguage || (!IsBootstrapperUpgrade() && PassiveUi && InstallerAction == InstallerActionType.Install))
                            {
                                Log.Verbose(" Setting Print language to " + View.SelectedLanguageTag);
                                ConfigUtils.SetPrintApplicationLanguage(View.SelectedLanguageTag);
                            }
                            // The user location is written for install and repair only; uninstall
                            // and modify leave it alone.
                            if (InstallerAction == InstallerActionType.Install || InstallerAction == InstallerActionType.Repair)
                            {
                                ConfigUtils.SetUserLocation();
                            }
                            InstallResult = 0;
                            RestartRequired = e.Restart != ApplyRestart.None;
                            InstallationState = InstallationStateType.Success;
                        }
                        break;
                }
            } catch (TranslatableException ex) {
                // FailureKey comes from the exception. FailureDisplay is taken from it only when
                // no OnError message was recorded, while unknown exceptions below always replace
                // it.
                Log.Error(" Installation failed (known reason)", ex);
                FailureKey = ex.TranslateKey;
                if (FailureDisplay == null)
                {
                    Log.Standard("No low level MSI installer error, showing user high level boostrapper error");
                    FailureDisplay = View.GetLocalString(FailureKey);
                }
                ShowFailureStateAndSendRaygun();
            } catch (Exception ex) {
                Log.Error(" Installation failed (unknown reason)", ex);
                FailureDisplay = ex.Message;
                ShowFailureStateAndSendRaygun();
            }
        }

        /// <summary>
        /// Common failure exit for exceptions. It keeps an OnError code if one was recorded,
        /// otherwise uses the generic code, and always sets InstallResult to the generic code. The
        /// log link shows only when a log path exists and the user did not cancel.
        /// </summary>
        private void ShowFailureStateAndSendRaygun()
        {
            if (FailureCode == 0)
            {
                Log.Standard("No Failure code from onError callback, setting to generic failure");
                FailureCode = (int)MsiErrorCodes.Reason.GenericFailure; // exit code 1603
            }
            InstallResult = (int)MsiErrorCodes.Reason.GenericFailure; // exit code 1603
            _showLog = !string.IsNullOrEmpty(LogFile) && !_userCancelled;
            InstallationState = InstallationStateType.Failure;
        }

        /// <summary>
        /// Runs after a successful per-user apply. Windows Installer's own UI is silenced while
        /// every product related to each queued upgrade code is configured Absent, then it is set
        /// back to the default. Example: one queued code with two related products removes both.
        /// </summary>
        private void ForceUninstallUpgradedProducts() {
            if (RegistryHelper.ForceUninstallPackageList.Count == 0)
            {
                return;
            }
            Log.Verbose(" Uninstalling upgraded products with reference count of 0");
            Installer.SetInternalUI(InstallUIOptions.Silent);
            foreach (var upgradeCode in RegistryHelper.ForceUninstallPackageList)
            {
                foreach (ProductInstallation productInstallation in ProductInstallation.GetRelatedProducts(upgradeCode))
                {
                    string productCode = productInstallation.ProductCode;
                    Log.Verbose("  Force uninstalling " + productInstallation.ProductName + " (version: " + productInstallation.ProductVersion + ", product code:" + productCode + ")");
                    Installer.ConfigureProduct( productCode, 0, InstallState.Absent, "");
                }
            }
            Installer.SetInternalUI(InstallUIOptions.Default);
        }

        /// <summary>
        /// Only whitelisted packages are counted: an install adds one to their registry count and
        /// an uninstall subtracts one, while modify and repair leave counts unchanged. These counts
        /// are what PlanRefCountForPackage reads on later uninstalls.
        /// </summary>
        private void UpdatePackageReferenceCounters()
        {
            foreach (BootstrapperApp.BootstrapperApplicationData.Package package in BootstrapperApplicationData.GetPackages()) {
                if (RegistryHelper.ForceUninstallablePackagesWhiteList.Contains(package.Id)) {
                    if (InstallerAction == InstallerActionType.Uninstall) {
                        int newInstallerReferenceCount = RegistryHelper.DecrementInstallerReferenceCount(package.UpgradeCode, ErrorNotifier);
                        Log.Verbose("  Decremented installation counter for package " + package.DisplayName + "(" + package.UpgradeCode + ") to " + newInstallerReferenceCount);
                    }
                    else if (InstallerAction == InstallerActionType.Install) {
                        int newInstallerReferenceCount = RegistryHelper.IncrementInstallerReferenceCount(package.UpgradeCode);
                        Log.Verbose("  Incremented installation counter for package " + package.DisplayName + "(" + package.UpgradeCode + ") to " + newInstallerReferenceCount);
                    }
                }
            }
        }

        /// <summary>
        /// Shape of a component's manifest.json: name, version, and an uninstall object holding
        /// method and upgrade_code.
        /// </summary>
        [DataContract]
        private class ManifestObjectFormat
        {
            [DataMember]
            public string name;
            [DataMember]
            public string version;
            [DataMember]
            public UninstallInfo uninstall;
            [DataContract]
            public class UninstallInfo
            {
                [DataMember]
                public string method;
                [DataMember]
                public string upgrade_code;
            }
        }

        /// <summary>
        /// Starts the given program with the given arguments, blocks until it exits, then logs its
        /// exit code.
        /// </summary>
        private static void UninstallComponentSync(string executable, string args)
        {
            Process p = new Process();
            p.StartInfo.FileName = executable;
            p.StartInfo.Arguments = args;
            p.Start();
            p.WaitForExit();
            Log.Verbose("  uninstall process exited with code: " + p.ExitCode);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        void OnNextButtonPressed(object sender, EventArgs e)
        {
            Log.Verbose("Next Button Pressed");
            // From the EULA screen, Next moves to the per-user confirmation; from any other screen
            // it goes to the EULA. Each branch sets the Back target to the screen just left.
            if (InstallationState == InstallationStateType.EULAPrompt)
            {
                _previousInstallationState = InstallationStateType.EULAPrompt;
                InstallationState = InstallationStateType.ConfirmUninstallPerUser;
            }
            else
            {
                _previousInstallationState = InstallationStateType.RegionPrompt;
                InstallationState = InstallationStateType.EULAPrompt;
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        private void OnInstallButtonPressed(object sender, EventArgs e)
        {
            Log.Verbose("Install Button Pressed");
            // When an older service must be replaced, its removal runs first and
            // OnRemoveOlderPJAPIComplete plans the install afterwards; otherwise the install is
            // planned now.
            if (NeedToReplacePJAPI)
            {
                DoRemoveOldPJAPI();
            }
            else
            {
                InstallerAction = InstallerActionType.Install;
                DoInstall();
            }
        }

        private void DoRemoveOldPJAPI()
        {
            // Runs the removal on a thread pool thread, leaving the callback in _callbacks until
            // OnRemoveOlderPJAPIComplete dequeues it. The completion handler is attached just
            // before removal starts and detached inside the handler.
            Log.Verbose("Removing Earlier version of PJ API");
            _callbacks.Enqueue(state =>
            {
                _earlierVersions.UninstallCompleteHandler += OnRemoveOlderPJAPIComplete;
                _earlierVersions.UninstallOlderPJAPI();
            });
            ThreadPool.QueueUserWorkItem(_callbacks.Peek());
            InstallationState = InstallationStateType.UninstallingOlderPJAPI;
        }

        // restarts installation to be per-machine
        private void DoRemoveOldPerUser()
        {
            // Shows the uninstalling screen, then removes the per-user copy. Its callback switches
            // to passive mode and reruns detection, so the per-machine install continues without
            // prompts.
            Log.Verbose("Removing old per-user install");
            InstallationState = InstallationStateType.UninstallingPerUser;
            UninstallationCallback newCallback = () => { PassiveUi = true; Start(); };
            ApplicationUtilities.UninstallMivovexPerUser(newCallback);
        }

        private void DoUninstallSupplementary()
        {
            // Acts only on an uninstall whose installed product name matches the literal. Each
            // component folder's manifest names an uninstall method; an error in one folder is
            // logged and the next folder is tried. Removals are started but not waited for.
            if (InstallerAction == InstallerActionType.Uninstall && InstallerBootstrapper.InstalledProductName == "ZalneVik Print")
            {
                try
                {
                    InstallerStateData.ShowTitle("Uninstalling Supplementary Components");

                    foreach (string path in Directory.EnumerateDirectories(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), _componentsFolderPath)))
                    {
                        string manifestPath = path + _manifestFileName;

                        try
                        {
                            FileStream fileStream = new FileStream(manifestPath, FileMode.Open, FileAccess.Read);
                            ManifestObjectFormat manifest = (ManifestObjectFormat)new DataContractJsonSerializer(typeof(ManifestObjectFormat), null, 100, true, null, false).ReadObject(fileStream);
                            Log.Verbose(manifest.name + " version: " + manifest.version);
                            Log.Verbose("  uninstall method: " + manifest.uninstall.method);
                            if (manifest.uninstall.method == "upgrade_code")
                            {
                                Log.Verbose("  uninstall upgrade code: " + manifest.uninstall.upgrade_code);
                                // For the upgrade_code method, every product code found for the
                                // upgrade code is removed with a quiet msiexec uninstall.
                                Guid upgradeCode = new Guid(manifest.uninstall.upgrade_code);
                                Guid[] productCodes = RegistryHelper.GetProductCodes(upgradeCode);
                                Log.Verbose("  uninstalling " + manifest.name + ", " + productCodes.Length + " package(s) found");
                                foreach (Guid productCode in productCodes)
                                {
                                    Log.Verbose("  removing package with product code: " + productCode);
                                    Process.Start("msiexec", "/quiet /x {" + productCode + "}");
                                }
                            }
                            else if (manifest.uninstall.method == "bundle_upgrade_code")
                            {
                                Log.Verbose("  uninstall upgrade code: " + manifest.uninstall.upgrade_code);
                                string uninstallString = RegistryHelper.GetUninstallString("{" + manifest.uninstall.upgrade_code + "}");
                                if (uninstallString != "")
                                {
                                    Log.Verbose("  uninstalling " + manifest.name + " by executing \"" + uninstallString + "\"");
                                    // The registry uninstall string is split at the space before
                                    // /uninstall. Example: setup.exe /uninstall /quiet gives the
                                    // executable setup.exe and the arguments /uninstall /quiet.
                                    int split = uninstallString.IndexOf(" /uninstall");
                                    string executable = uninstallString.Substring(0, split);
                                    string args = uninstallString.Substring(split + 1);
                                    Process.Start(executable, args);
                                }
                                else
                                {
                                    Log.Verbose("  unable to find a registry entry with the given upgrade code");
                                }
                            }
                        }
                        catch (Exception err)
                        {
                            Log.Error(path + ": error uninstalling plugin: ", err);
                        }
                    }
                }
                catch (Exception err)
                {
                    Log.Error("Error searching componenets dir: ", err);
                }
            }
        }

        /// <summary>
        /// Re-reads installed versions and repeats the threshold check. If the older service is
        /// still there, the run fails with a fixed English message; otherwise the install is
        /// planned.
        /// </summary>
        private void OnRemoveOlderPJAPIComplete(object sender, ProcessEventArgs e)
        {

            _earlierVersions.UninstallCompleteHandler -= OnRemoveOlderPJAPIComplete;
            _callbacks.Dequeue();
            _earlierVersions.Refresh();
            if (_earlierVersions.OlderPJAPIInstalled(17235969))
            {
                FailureDisplay = "Failed to uninstall older PolyJet API Service";
                InstallResult = (int)MsiErrorCodes.Reason.GenericFailure; // exit code 1603
                InstallationState = InstallationStateType.Failure;
            }
            else
            {
                DoInstall();
            }
        }

        /// <summary>
        /// Walks up the logical parents from the clicked element; returns null when no MessageBox
        /// ancestor is found.
        /// </summary>
        private static MessageBox getMessageBox(FrameworkElement elt)
		{
			while (elt != null && !(elt is MessageBox)) elt = (FrameworkElement)elt.Parent;
			return (MessageBox)elt;
		}
        /// <summary>
        /// OK on a close-the-app warning stops the apply for now. It leaves passive mode, hides the
        /// warning and the cancel button, and returns to the per-user confirmation or to the EULA
        /// or modify screen so the user can start again.
        /// </summary>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            dropOutOfPassiveMode();
            getMessageBox((FrameworkElement)e.Source).Visibility = Visibility.Collapsed;
            HideCancelButton();
            if (ApplicationUtilities.AttemptingToUpgradeFromPerUserToPerMachine(InstallerBootstrapper.IsPerMachine()) && ApplicationUtilities.PerUserInstalledForCurrentUser())
            {
                // Called on the state data directly, so InstallationState does not change to
                // ConfirmUninstallPerUser.
                InstallerStateData.ShowConfirmUninstallPerUserPrompt(InstallerBootstrapper.InstalledProductName, false);
            }
            else
            {
                if (InstallerAction == InstallerActionType.Install)
                {
                    InstallationState = InstallationStateType.EULAPrompt;
                }
                else
                {
                    InstallationState = InstallationStateType.ModifyPrompt;

                }
            }
        }

        /// <summary>
        /// Re-plans the current action, which leads back to the running-process checks in
        /// OnPlanComplete.
        /// </summary>
        private void TryAgainButton_Click(object sender, RoutedEventArgs e)
        {
            getMessageBox((FrameworkElement)e.Source).Visibility = Visibility.Collapsed;
            if (InstallerAction == InstallerActionType.Install)
            {
                DoInstall();
            }
            else if (InstallerAction == InstallerActionType.Uninstall)
            {
                DoUninstall();               
            }
            else if (InstallerAction == InstallerActionType.Modify)
            {
                DoModify();
            }
            else if (InstallerAction == InstallerActionType.Repair)
            {
                DoRepair();
            }
        }

        /// <summary>
        /// Each Do method sets the action key used for titles and the cancel prompt, then asks the
        /// engine to plan. The planning callbacks and OnPlanComplete carry on from there.
        /// </summary>
        internal void DoModify()
        {
            Log.Standard("Preparing to modify");
            _installerActionString = "Modifying";
            // Sets the engine's bundle name variable to the installed product name before
            // planning.
            InstallerBootstrapper.BootstrapperEngine["WixBundleName"] = InstallerBootstrapper.InstalledProductName;
            InstallerBootstrapper.BootstrapperEngine.Plan(LaunchAction.Modify);
        }

        internal void DoInstall()
        {
            Log.Standard("Preparing to install");
            _installerActionString = "Installing";
            // Only a fresh install with no related bundle clears the outdated installs folder.
            if (BundleRelationType == RelationType.None)
            {
                ApplicationUtilities.RemoveOutdatedInstallsFolder();

            }
            InstallerBootstrapper.BootstrapperEngine["WixBundleName"] = InstallerBootstrapper.InstalledProductName;
            InstallerBootstrapper.BootstrapperEngine.Plan(LaunchAction.Install);
        }

        /// <summary>
        /// Closing with no result yet reports 1602; this includes the prerequisite failures in
        /// OnDetectComplete. After a successful run other than repair, supplementary components are
        /// removed, though that method acts only on uninstall. A passive auto-upgrade that is not a
        /// per-user migration relaunches the app before the bootstrapper shuts down.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void OnCloseButtonPressed(object sender, EventArgs e)
        {
            Log.Verbose("Close Button Pressed");
            if (InstallResult == -1)
            {
                InstallResult = 1602; // exit code 1602
            }
            if (InstallResult == 0 && InstallerAction != InstallerActionType.Repair)
            {
                DoUninstallSupplementary();
            }
            if (AutoUpgrade && !manualUpdateFromPerUserToPerMachine)
            {
                string commandArguments = "--skip-installer-running-check";
                if (InstallResult != 0)
                {
                    commandArguments += " --disable-auto-update";
                    // The reason is escaped so that it stays a single quoted argument.
                    commandArguments += " --installer-failure-reason=\"" + EscapeArgument(FailureDisplay) + "\"";
                }
                AppLauncher.LaunchTargetApp(commandArguments);
            }
            InstallerBootstrapper.InvokeShutdown();
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        private void OnRepairButtonPressed(object sender, EventArgs e)
        {
            Log.Verbose("Repair Button Pressed");
            InstallerAction = InstallerActionType.Repair;
            DoRepair();
        }

        internal void DoRepair()
        {
            Log.Standard("Preparing to repair");
            _installerActionString = "Repairing";
            InstallerBootstrapper.BootstrapperEngine.Plan(LaunchAction.Repair);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        private void OnUninstallButtonPressed(object sender, EventArgs e)
        {
            Log.Verbose("Uninstall Button Pressed");
            InstallerAction = InstallerActionType.Uninstall;
            DoUninstall();
        }

        internal void DoUninstall()
        {
            Log.Standard("Preparing to Uninstall");
            _installerActionString = "Uninstalling";
            InstallerBootstrapper.BootstrapperEngine.Plan(LaunchAction.Uninstall);
        }

        /// <summary>
        /// Holds callbacks handed to the thread pool. The older-service removal stays queued until
        /// its completion handler dequeues it.
        /// </summary>
        private readonly Queue<WaitCallback> _callbacks = new Queue<WaitCallback>();

        /// <summary>
        /// Opens the log with its associated program on a thread pool thread; any failure is only
        /// logged.
        /// </summary>
        private void OnOpenLogButtonPressed(object sender, EventArgs e)
        {
            Log.Verbose("OpenLog Button Pressed");
            _callbacks.Enqueue(state =>
            {
                try {
                    Process.Start( LogFile );
                } catch (Exception ex) {
                    Log.Error("Failed to open logfile", ex);
                }
            });
            ThreadPool.QueueUserWorkItem(_callbacks.Peek());
        }

        private void OnBackButtonPressed(object sender, EventArgs e)
        {
            // Returns to the screen recorded in _previousInstallationState, and the setter shows
            // that screen again.
            InstallationState = _previousInstallationState;
        }

        private void OnCancelButtonPressed(object sender, EventArgs e)
        {
            Log.Verbose("Cancel Button Pressed");
            PromptCancel();
        }

        /// <summary>
        /// After a run that needs a restart, the button reboots at once with shutdown -r -t 0.
        /// Otherwise it launches the app, adding the auto-update opt-out and the failure reason
        /// when the OS is unsupported for an upgrade or this is an auto-upgrade.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void OnLaunchButtonPressed(object sender, EventArgs e)
        {
            Log.Verbose("Launch Button Pressed after install");
            if (RestartRequired)
            {
                Process.Start("shutdown.exe", "-r -t 0");
                InstallerBootstrapper.InvokeShutdown();
            }
            else
            {
                string commandArguments = "--skip-installer-running-check";
                if (FailureKey == "OSNotSupportedUpgrade" || AutoUpgrade)
                {
                    commandArguments += " --disable-auto-update";
                    commandArguments += " --installer-failure-reason=\"" + EscapeArgument(FailureDisplay) + "\"";
                }
                AppLauncher.LaunchTargetApp(commandArguments);
                InstallerBootstrapper.InvokeShutdown();
            }
        }

        // escapes a value so that it stays a single quoted command-line argument
        private static string EscapeArgument(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            // Null or empty input passes through unchanged. Backslashes before a quote are doubled
            // and the quote gets its own backslash; trailing backslashes are doubled so they
            // cannot escape the caller's closing quote. Example: a\"b becomes a\\\"b, and c\
            // becomes c\\.
            string escaped = Regex.Replace(value, "(\\\\*)\"", "$1$1\\\"");
            return Regex.Replace(escaped, "(\\\\+)$", "$1$1");
        }

        /// <summary>
        /// Hides the cancel button and creates an unsignaled event, so cache and MSI-message
        /// callbacks pause while the user decides. The dialog is modal, owned by the main window
        /// and placed at a fixed offset from it. When an action key is set, its text names the
        /// current action.
        /// </summary>
        private void PromptCancel()
        {
            InstallerStateData.CancelButtonVisible = Visibility.Collapsed;
            _userCancelEvent = new AutoResetEvent(false);
            _cancelConfirmBox = new MessageBox();
            _cancelConfirmBox.WindowStyle = WindowStyle.None;
            if (_installerActionString == null || _installerActionString.Length == 0)
            {
                _cancelConfirmBox.PopupMessage.Text = View.GetLocalString("CancelConfirmation");
            }
            else
            {
                _cancelConfirmBox.PopupMessage.Text = View.GetLocalString("Currently") + " " + View.GetLocalString(_installerActionString).ToLower()+". " + View.GetLocalString("CancelConfirmation");
            }
            _cancelConfirmBox.Left = View.Left + 115;
            _cancelConfirmBox.Top = View.Top + 100;
            _cancelConfirmBox.YesButtonText.Text = View.GetLocalString("Yes");
            _cancelConfirmBox.NoButtonText.Text = View.GetLocalString("No");
            _cancelConfirmBox.Owner = (Window)View;
            _cancelConfirmBox.YesButton.Visibility = Visibility.Visible;
            _cancelConfirmBox.YesButton.Click += YesButton_Click;
            _cancelConfirmBox.NoButton.Visibility = Visibility.Visible;
            _cancelConfirmBox.NoButton.Click += NoButton_Click;
            _cancelConfirmBox.Closing += _cancelConfirmBox_Closing;
            _cancelConfirmBox.ShowDialog();
        }

        /// <summary>
        /// Restores the cancel button, unhooks the button handlers and signals the event, releasing
        /// any progress callback that was waiting on it.
        /// </summary>
        private void _cancelConfirmBox_Closing(object sender, CancelEventArgs e)
        {
            InstallerStateData.CancelButtonVisible = Visibility.Visible;
            _cancelConfirmBox.YesButton.Click -= YesButton_Click;
            _cancelConfirmBox.NoButton.Click -= NoButton_Click;
            _cancelConfirmBox.Closing -= _cancelConfirmBox_Closing;
            _userCancelEvent.Set();
        }

        /// <summary>
        /// Marks the run as cancelled, so the next progress callback answers Cancel, and switches
        /// the title key to the rolling-back text.
        /// </summary>
        private void YesButton_Click(object sender, RoutedEventArgs e)
        {
            _userCancelled = true;
            _installerActionString = "RollingBack";
            HideCancelButton();
        }

        /// <summary>
        /// Closes any open cancel prompt and hides the cancel button. It is used on the end screens
        /// and after Yes.
        /// </summary>
        private void HideCancelButton()
        {
            DismissCancelConfirm();
            InstallerStateData.CancelButtonVisible = Visibility.Collapsed;
        }

        private void NoButton_Click(object sender, RoutedEventArgs e)
        {
            DismissCancelConfirm();
            InstallerStateData.CancelButtonVisible = Visibility.Visible;
        }

        /// <summary>
        /// Closes the prompt through CloseThreadSafe and clears the reference, so a second call
        /// does nothing.
        /// </summary>
        private void DismissCancelConfirm()
        {
            if (_cancelConfirmBox != null)
            {
                _cancelConfirmBox.CloseThreadSafe();
                _cancelConfirmBox = null;
            }
        }

        /// <summary>
        /// In progress and on the modify and EULA screens, closing the window is refused and a
        /// cancel prompt opens instead, unless the user has already cancelled. In any other state
        /// the window closes normally.
        /// </summary>
        private void MainView_Closing(object sender, CancelEventArgs e)
        {
            if (_installationState == InstallationStateType.Progress ||
                _installationState == InstallationStateType.UninstallingOlderPJAPI ||
                _installationState == InstallationStateType.ModifyPrompt ||
                _installationState == InstallationStateType.EULAPrompt )
            {
                if (!_userCancelled)
                {
                    PromptCancel();
                }
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Built by the factory at the end of the constructor; shows the close-the-app warnings.
        /// </summary>
        internal readonly IUiCreator _uiCreator;
        private bool                 swaiToBeUninstalled;

        /// <summary>
        /// Records that a language was chosen, so OnApplyComplete stores it, and moves on to the
        /// region screen.
        /// </summary>
        private void OnLanguageSelected(object sender, EventArgs e)
        {
            userDidSetLanguage = true;
            InstallerStateData.UpdateVersionDisplay();
            _previousInstallationState = InstallationStateType.LanguagePrompt;
            InstallationState = InstallationStateType.RegionPrompt;
        }

        /// <summary>
        /// The EULA text arrives with the region choice. ShowInstallerEULAPrompt falls back to the
        /// region screen when it is null.
        /// </summary>
        private void OnRegionSelected(object sender, RegionSelectedArgs e)
        {
            _previousInstallationState = InstallationStateType.RegionPrompt;
            eulaText = e.eulaText;
            InstallationState = InstallationStateType.EULAPrompt;
        }
        
        /// <summary>
        /// States driven through the InstallationState setter. Failure and Success are end screens,
        /// and MainView_Closing treats Progress, UninstallingOlderPJAPI, ModifyPrompt and
        /// EULAPrompt as states in which the window must not close.
        /// </summary>
        public enum InstallationStateType
        {
            PleaseWait = 0,
            LanguagePrompt = 1,
            RegionPrompt = 2,
            EULAPrompt = 3,
            WaitingForAppToClose = 4,
            ConfirmUninstallPerUser = 5,
            ModifyPrompt = 6,
            Preparing = 7,
            UninstallingPerUser = 8,
            UninstallingOlderPJAPI = 9,
            Progress = 10,
            Failure = 11,
            Success = 12
        };


        /// <summary>
        /// The constructor maps launch actions onto these values, and the button handlers may later
        /// switch between them.
        /// </summary>
        public enum InstallerActionType
        {
            Uninstall = 3,
            Install = 5,
            Modify = 6,
            Repair = 7
        }
        #endregion Private Fields


        #endregion Bootstrapper Event Handlers
    }
}
