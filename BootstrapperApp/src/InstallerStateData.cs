/*
 * Holds the bindable state of the installer window and switches it between screens. Each public
 * Show method first calls HideAll, which collapses the buttons, lists, progress elements and
 * texts, and then turns on only what that screen needs. Localized text comes from
 * View.GetLocalString. License text, additional information and its hyperlink are pushed into the
 * view directly, while taskbar progress goes through View.ChangeState. Several setters are
 * chained: accepting the license enables Install, enabling Install re-applies the remembered
 * shield state, and every shield setter collapses when NeedsUAC is false. ShowError also builds a
 * failure group string and a dictionary of details and sends them to the error notifier.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Shell;

namespace BootstrapperApp
{
    /// <summary>
    /// Builds on Notifier, whose SetNotifyingProperty and NotifyDependentPropertyChanged are what
    /// most setters below use to raise change notification for bindings. Properties without a
    /// setter that calls them (the localized button captions, SelectLangText, SelectRegionText,
    /// TextColor) are only refreshed when another setter names them as dependents.
    /// </summary>
    public class InstallerStateData : Notifier, IInstallerStateData
    {
        /// <summary>
        /// Link targets that ShowError assigns to AdditionalInfoHyperlink, the first for the
        /// IncompatibleProductInstalled reason and the second for MissingDotNet462.
        /// </summary>
        private const string printServerDownloadUrl = "https://print.vendor.example/print/schedule";
        private const string dotNet462DownloadUrl = "https://dotnet.microsoft.com/download/dotnet-framework/net462";

        /// <summary>
        /// Collaborators supplied once by the constructor. View is dereferenced inside the
        /// constructor itself, so it must not be null when the object is built.
        /// </summary>
        private IMainView View { get; set; }
        private IErrorNotifier ErrorNotifier { get; set; }
        private IApplicationUtilities ApplicationUtilities { get; set; }

        /// <summary>
        /// Set only by the constructor and exposed read-only through TextColor, so no change
        /// notification is ever raised for it.
        /// </summary>
        private string _textColor = "";
        /// <summary>
        /// Picks the per-machine or per-user label in the version text, is passed to the upgrade
        /// check in ShowEULA, and guards the IncompatibleVersionInstalled case in ShowError.
        /// </summary>
        private bool IsPerMachine { get; set; }
        /// <summary>
        /// When true, ShowPreparing and ShowProgress do not touch the cancel button, and HideAll
        /// does not reset it either, so it keeps whatever visibility the previous screen gave it.
        /// </summary>
        private bool NoCancel { get; set; }

        /// <summary>
        /// Order matters here: View, IsPerMachine and _installerVersion must all be assigned before
        /// UpdateVersionDisplay and the display-name line read them. For example, an
        /// installerDisplayName of "App" with "Installer" localized as "Installer" gives "App
        /// Installer". CancelButtonEnabled starts true, and every visibility field starts Collapsed
        /// from its initializer.
        /// </summary>
        public InstallerStateData(string backgroundImage, Version installerVersion, string installerDisplayName, string textColor, IMainView view, IErrorNotifier errorNotifier, IApplicationUtilities applicationUtilities, bool isPerMachine, bool noCancel)
        {
            View = view;
            ErrorNotifier = errorNotifier;
            ApplicationUtilities = applicationUtilities;
            IsPerMachine = isPerMachine;
            NoCancel = noCancel;

            CancelButtonEnabled = true;
            BackgroundImage = backgroundImage;
            _installerVersion = installerVersion;
            UpdateVersionDisplay();
            InstallerDisplayName = installerDisplayName + " " + View.GetLocalString("Installer");
            _textColor = textColor;
        }

        /// <summary>
        /// Maps false to Collapsed, never to Hidden, so an element turned off this way also gives
        /// up its layout space.
        /// </summary>
        private Visibility ToVisibility(bool v)
        {
            return v ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Collapses every action button except Cancel, which is left to each Show method. Setting
        /// InstallButtonVisible here also runs its setter, which re-syncs InstallEnabled with
        /// EulaAccepted.
        /// </summary>
        private void HideAllButtons()
        {
            InstallButtonVisible = Visibility.Collapsed;
            InstallButtonShieldVisible = Visibility.Collapsed;
            RepairButtonVisible = Visibility.Collapsed;
            BackButtonVisible = Visibility.Collapsed;
            RepairButtonShieldVisible = Visibility.Collapsed;
            UninstallButtonVisible = Visibility.Collapsed;
            UninstallButtonShieldVisible = Visibility.Collapsed;
            NextButtonVisible = Visibility.Collapsed;
            CloseButtonVisible = Visibility.Collapsed;
            OpenLogButtonVisible = Visibility.Collapsed;
            LaunchButtonVisible = Visibility.Collapsed;
        }

        /// <summary>
        /// Resets the window to the blank state that every Show method builds on. ErrorInformation,
        /// LicenseText and AdditionalInfoHyperlink are not reset here, so they keep the values from
        /// an earlier call. Clearing AdditionalInformation pushes an empty string to the view only
        /// if it held text.
        /// </summary>
        private void HideAll()
        {
            HideAllButtons();
            EulaVisible = Visibility.Collapsed;
            LangListVisible = Visibility.Collapsed;
            RegionListVisible = Visibility.Collapsed;
            ProgressBarVisible = Visibility.Collapsed;
            ProgressSpinnerVisible = Visibility.Collapsed;
            InstallAdminAdviceShieldVisible = Visibility.Collapsed;
            InstallAdminAdviceVisible = Visibility.Collapsed;
            UninstallAdminAdviceShieldVisible = Visibility.Collapsed;
            UninstallAdminAdviceVisible = Visibility.Collapsed;
            TitlePre = "";
            TitleBold = "";
            TitlePost = "";
            Information = "";
            AdditionalInformation = "";
        }

        public void ShowWaitingForAppToClose()
        {
            Log.Standard("ShowWaitingForAppToClose()");
            HideAll();
            TitlePre = View.GetLocalString("WaitingForAppToClose");
            // Hidden keeps the cancel button's layout space while it is not shown. HideAll has
            // already collapsed Close, so this screen offers no way out of the window.
            CancelButtonVisible = Visibility.Hidden;
        }

        public void ShowPleaseWait(bool preventClose)
        {
            Log.Standard("ShowPleaseWait()");
            HideAll();
            TitlePre = View.GetLocalString("PleaseWait");
            // With preventClose true the close button stays collapsed. Cancel is not touched, so
            // it keeps the previous screen's visibility.
            CloseButtonVisible = preventClose ? Visibility.Collapsed : Visibility.Visible;
        }

        public void ShowPreparing(string title, string subTitle = "")
        {
            Log.Standard("ShowPreparing");
            HideAll();
            TitlePre = title;
            // subTitle defaults to an empty string, which is the same value HideAll just wrote
            // into Information.
            Information = subTitle;
            if (!NoCancel) CancelButtonVisible = Visibility.Visible;
        }

        public void ShowLanguageSelection()
        {
            Log.Standard("ShowLanguageSelection");
            HideAll();
            // The language screen offers only the list and Close. The region screen below adds
            // Back.
            LangListVisible = Visibility.Visible;
            CloseButtonVisible = Visibility.Visible;
        }

        public void ShowRegionSelection()
        {
            Log.Standard("ShowRegionSelection");
            HideAll();
            RegionListVisible = Visibility.Visible;
            CloseButtonVisible = Visibility.Visible;
            BackButtonVisible = Visibility.Visible;
        }

        public void ShowEULA(string title, string eulaText, bool needsElevation, bool skipChecks)
        {
            Log.Standard("ShowEULA(" + needsElevation.ToString() + ")");
            HideAll();
            LicenseText = eulaText;
            EulaVisible = Visibility.Visible;
            // Next replaces Install only when all three checks pass: a per-user to per-machine
            // upgrade is being attempted, a per-user copy exists for the current user, and
            // skipChecks is false. For example, skipChecks true always yields Install. Because the
            // InstallButtonVisible setter copies EulaAccepted into InstallEnabled, a freshly shown
            // Install stays disabled until the license box is ticked.
            if(ApplicationUtilities.AttemptingToUpgradeFromPerUserToPerMachine(IsPerMachine)
                && ApplicationUtilities.PerUserInstalledForCurrentUser() 
                && !skipChecks ) {
                NextButtonVisible = Visibility.Visible;
            } else {
                InstallButtonVisible = Visibility.Visible;
            }
            CloseButtonVisible = Visibility.Visible;
            BackButtonVisible = Visibility.Visible;
        }

        public void ShowConfirmUninstallPerUserPrompt(string title, bool needsElevation)
        {
            Log.Standard("ShowConfirmUninstallPerUserPrompt()");
            HideAll();

            // The trailing space separates the localized prefix from the bold product title that
            // the view shows next to it.
            TitlePre = View.GetLocalString("ReplacePerUserTitle") + " ";
            TitleBold = title;
            Information = View.GetLocalString("ConfirmRemovePerUser");
            
            // The Install button serves as the confirm action here. Its shield follows
            // needsElevation, but InstallButtonShieldVisible only shows the shield while
            // InstallEnabled is true. Otherwise the value is remembered and applied once the
            // install becomes enabled.
            InstallButtonVisible = Visibility.Visible;
            InstallButtonShieldVisible = ToVisibility(needsElevation);

            CloseButtonVisible = Visibility.Visible;
            BackButtonVisible = Visibility.Visible;
        }

        public void ShowModify(string title, bool needsElevation)
        {
            Log.Standard("ShowModify(" + needsElevation.ToString() + ")");
            HideAll();
            TitlePre = View.GetLocalString("UninstallOrRepair") + " ";
            TitleBold = title;
            // Uninstall and Repair share the same elevation flag. Each shield setter still forces
            // Collapsed when NeedsUAC is false. This screen has no Back button.
            UninstallButtonVisible = Visibility.Visible;
            UninstallButtonShieldVisible = ToVisibility(needsElevation);
            RepairButtonVisible = Visibility.Visible;
            RepairButtonShieldVisible = ToVisibility(needsElevation);
            CloseButtonVisible = Visibility.Visible;
        }

        public void ShowUninstallingPerUser(string title)
        {
            Log.Standard("ShowUninstallingPerUser()");
            HideAll();
            TitlePre = View.GetLocalString("UninstallingPerUserTitle") + " ";
            TitleBold = title;
            // Both exits are collapsed, so the window cannot be closed or cancelled from here. An
            // indeterminate spinner is shown instead of the progress bar, and InstallationProgress
            // is left unchanged.
            CancelButtonVisible = Visibility.Collapsed;
            CloseButtonVisible = Visibility.Collapsed;
            ProgressSpinnerVisible = Visibility.Visible;
        }

        public void ShowProgress(string title)
        {
            Log.Standard("ShowProgress(" + title + ")");
            HideAll();
            TitlePre = title;
            ProgressBarVisible = Visibility.Visible;
            // Resetting the progress to 0 also sends the taskbar a Normal state with fraction 0
            // through the InstallationProgress setter.
            InstallationProgress = 0;
            if (!NoCancel) CancelButtonVisible = Visibility.Visible;
        }

        public void ShowTitle(string title)
        {
            Log.Standard("ShowTitle(" + title + ")");
            HideAll();
            TitlePre = title;
            ProgressBarVisible = Visibility.Visible;
            // Unlike ShowProgress, this shows Cancel even when NoCancel is set, and it does not
            // reset InstallationProgress, so the bar keeps its last value.
            CancelButtonVisible = Visibility.Visible;
        }

        public void ShowFinished(string title, string additionalInfo,
            bool showLaunchButton)
        {
            Log.Standard("ShowFinished(" + title + ")");
            HideAll();
            TitlePre = title;
            AdditionalInformation = additionalInfo;
            CloseButtonVisible = Visibility.Visible;
            ProgressBarVisible = Visibility.Collapsed;
            // The setter first reports fraction 1.0 with empty text to the taskbar. The explicit
            // ChangeState call that follows then replaces this with the localized InstallComplete
            // text.
            InstallationProgress = 100;
            View.ChangeState(TaskbarItemProgressState.Normal, 1.0, View.GetLocalString("InstallComplete"));

            if (showLaunchButton)
            {
                // This only requests the launch button. The LaunchButtonVisible setter still
                // collapses it while MivovexIsInstalled returns false.
                LaunchButtonVisible = Visibility.Visible;
            }
        }

        /// <summary>
        /// Shows the error screen, chooses the advice text or hyperlink from the failure code,
        /// updates the taskbar to the error state, and then reports the failure through
        /// ErrorNotifier. The advice is chosen before the details dictionary is filled, because the
        /// default branch may add a migration flag to that dictionary.
        /// </summary>
        public void ShowError(string titleKey, string failureKey, string failureDisplay, int failureCode, Version existingVersion,
            bool showOpenLog, bool showLaunch)
        {
            Log.Standard("ShowError(" + titleKey + ", " + failureKey + ", " + failureDisplay + ", " 
                + failureCode 
                + ", " + existingVersion?.ToString() + ", " + showOpenLog.ToString() + ", " + showLaunch.ToString() 
                + ")");
            HideAll();
            TitlePre = View.GetLocalString(titleKey);
            ErrorInformation = failureDisplay;
            
            Dictionary<string, object> customData = new Dictionary<string, object>();
            // The integer code is cast directly to the enum. Any value that matches none of the
            // cases below, including values with no named member, falls to the default branch.
            MsiErrorCodes.Reason reason = (MsiErrorCodes.Reason)failureCode;
            switch (reason)
            {
                // The when guard means a per-user install with this reason does not match here and
                // falls through to the default branch instead.
                case MsiErrorCodes.Reason.IncompatibleVersionInstalled when IsPerMachine:
                    AdditionalInformation = View.GetLocalString("ContactSupportOr") + " " + View.GetLocalString("AlternateInstaller");
                    break;
                case MsiErrorCodes.Reason.IncompatibleProductInstalled:
                    // In this case and the next, only the hyperlink is set. AdditionalInformation
                    // keeps the empty string HideAll wrote.
                    AdditionalInfoHyperlink = printServerDownloadUrl;
                    break;
                case MsiErrorCodes.Reason.MissingDotNet462:
                    AdditionalInfoHyperlink = dotNet462DownloadUrl;
                    break;
                default:
                    AdditionalInformation = View.GetLocalString("ContactSupport");
                    // For a migration install where the per-user copy is no longer reported as
                    // installed, the advice switches to the alternate-installer text and the case
                    // is flagged in customData.
                    if (MigrationInstall && !ApplicationUtilities.MivovexIsInstalledPerUser())
                    {
                        customData["Migration failed and Print uninstalled"] = true;
                        AdditionalInformation = View.GetLocalString("ContactSupportOr") + " " + View.GetLocalString("AlternateInstaller");
                    }
                    break;
            }

            ProgressBarVisible = Visibility.Collapsed;
            // The failureKey check below can override this to Visible, and in either case the
            // setter still collapses the button while MivovexIsInstalled returns false.
            LaunchButtonVisible = ToVisibility(showLaunch);
            CloseButtonVisible = Visibility.Visible;
            OpenLogButtonVisible = ToVisibility(showOpenLog);
            // Puts the taskbar into the error state at full length, using the localized title that
            // was just shown.
            View.ChangeState(TaskbarItemProgressState.Error, 1.0, TitlePre);

            if(failureKey == "OSNotSupportedUpgrade")
            {
                LaunchButtonVisible = Visibility.Visible;
            }

            // Status, Failure Key, Failure Display and Existing Version are stored only when
            // non-null. Language and Failure Code are always stored. An empty string is not null,
            // so it is stored.
            PutValueIfExist(customData, "Status", titleKey, "ShowError() missing title key");
            customData["Language"] = View.SelectedLanguageTag;
            customData["Failure Code"] = failureCode;
            PutValueIfExist(customData, "Failure Key", failureKey, "ShowError() missing failure key");
            PutValueIfExist(customData, "Failure Display", failureDisplay, "ShowError() missing failure display");
            PutValueIfExist(customData, "Existing Version", existingVersion != null ? existingVersion.ToString() : null, "ShowError() missing existing ver");

            // Use the display in the failure group only when there is no failure key. Otherwise this will just
            // be (InstError: Key:Code:)
            // UI strings don't typically end with a colon so this seems unlikely to conflict.
            string failureGroupFragment = string.IsNullOrEmpty(failureKey) ? failureDisplay : "";
            // For example, key "DiskFull" with code 1603 gives "InstError(DiskFull:1603:)". A null
            // or empty key with display "Disk is full" gives "InstError(:1603:Disk is full)",
            // because string.Format writes null arguments as empty text.
            string failureGroup = string.Format("InstError({0}:{1}:{2})", failureKey, failureCode, failureGroupFragment);
            ErrorNotifier.Send(null, failureGroup, customData, true);
        }

        /// <summary>
        /// Leaves null values out of the dictionary and writes missingValMsg to the verbose log
        /// instead, so the notifier never receives a key paired with null.
        /// </summary>
        private void PutValueIfExist(Dictionary<string, object> customData, string key, object val, string missingValMsg)
        {
            if (val == null)
            {
                Log.Verbose(missingValMsg);
                return;
            }
            customData[key] = val;
        }

        private string _licenseText;
        /// <summary>
        /// Write-only, and it pushes the text into the view instead of raising a change
        /// notification. It does this only when the text differs, so a repeated ShowEULA with the
        /// same text does not reset the view.
        /// </summary>
        private string LicenseText
        {
            set
            {
                if (value != _licenseText)
                {
                    View.SetLicenseText(value);
                    _licenseText = value;
                }
            }
        }

        /// <summary>
        /// Read only by UpdateVersionDisplay. A null version leaves an empty segment between the
        /// two spaces.
        /// </summary>
        private Version _installerVersion;
        private string _installerVersionDisplay;

        private string _installerDisplayName = "";

        /// <summary>
        /// Gets or sets a value to display in a window element.
        /// </summary>
        [Bindable(true)]
        public string InstallerDisplayName
        {
            get { return _installerDisplayName; }
            // The full "name Installer" text is built once in the constructor. Nothing in this
            // class rebuilds it later.
            set { SetNotifyingProperty(() => InstallerDisplayName, ref _installerDisplayName, value); }
        }

        /// <summary>
        /// Gets or sets a value to display in a window element.
        /// </summary>
        [Bindable(true)]
        public string InstallerVersionDisplay
        {
            get { return _installerVersionDisplay; }
            set
            {
                SetNotifyingProperty(() => InstallerVersionDisplay, ref _installerVersionDisplay, value);
            }
        }

        public void UpdateVersionDisplay()
        {
            InstallerVersionDisplay = View.GetLocalString("Version") 
                + " " + _installerVersion?.ToString() + " " + View.GetLocalString(IsPerMachine ? "PerMachineLabel" : "PerUserLabel");
        }

        /// <summary>
        /// Set from outside and read only by ShowError's default branch.
        /// </summary>
        public bool MigrationInstall { get; set; }

        private Visibility _installAdminAdviceShieldVisible = Visibility.Collapsed;

        /// <summary>
        /// Gets or sets the visibility of a window element.
        /// </summary>
        [Bindable(true)]
        public Visibility InstallAdminAdviceShieldVisible
        {
            get { return _installAdminAdviceShieldVisible; }
            set
            {
                // Hidden is folded into Collapsed, and the shield is forced to Collapsed whenever
                // NeedsUAC is false. As a result the stored value is only ever Visible or
                // Collapsed.
                if (value == Visibility.Hidden || !NeedsUAC)
                {
                    value = Visibility.Collapsed;
                }
                SetNotifyingProperty(() => InstallAdminAdviceShieldVisible, ref _installAdminAdviceShieldVisible, value);
            }
        }

        private Visibility _installAdminAdviceVisible = Visibility.Collapsed;

        /// <summary>
        /// Gets or sets the visibility of a window element.
        /// </summary>
        [Bindable(true)]
        public Visibility InstallAdminAdviceVisible
        {
            get { return _installAdminAdviceVisible; }
            set
            {
                // Hidden is folded into Collapsed, so the advice text never keeps empty layout
                // space.
                if (value == Visibility.Hidden)
                {
                    value = Visibility.Collapsed;
                }
                SetNotifyingProperty(() => InstallAdminAdviceVisible, ref _installAdminAdviceVisible, value);
            }
        }

        private Visibility _uninstallAdminAdviceShieldVisible = Visibility.Collapsed;

        /// <summary>
        /// Gets or sets the visibility of a window element.
        /// </summary>
        [Bindable(true)]
        public Visibility UninstallAdminAdviceShieldVisible
        {
            get { return _uninstallAdminAdviceShieldVisible; }
            set
            {
                // Same normalization as the install advice shield: Hidden or no NeedsUAC gives
                // Collapsed.
                if (value == Visibility.Hidden || !NeedsUAC)
                {
                    value = Visibility.Collapsed;
                }
                SetNotifyingProperty(() => UninstallAdminAdviceShieldVisible, ref _uninstallAdminAdviceShieldVisible, value);
            }
        }

        private Visibility _uninstallAdminAdviceVisible = Visibility.Collapsed;

        /// <summary>
        /// Gets or sets the visibility of a window element.
        /// </summary>
        [Bindable(true)]
        public Visibility UninstallAdminAdviceVisible
        {
            get { return _uninstallAdminAdviceVisible; }
            set
            {
                // Hidden becomes Collapsed, matching the install advice text.
                if (value == Visibility.Hidden)
                {
                    value = Visibility.Collapsed;
                }
                SetNotifyingProperty(() => UninstallAdminAdviceVisible, ref _uninstallAdminAdviceVisible, value);
            }
        }

        private Visibility _langListVisible = Visibility.Collapsed;

        [Bindable(true)]
        public Visibility LangListVisible
        {
            get { return _langListVisible; }
            set
            {
                SetNotifyingProperty(() => LangListVisible, ref _langListVisible, value);
            }
        }

        /// <summary>
        /// Fetched from the view on every read. Nothing in this class raises a change for it, so a
        /// binding only sees a new language when it reads the value again.
        /// </summary>
        public string SelectLangText { get { return View.GetLocalString("SelectLang"); } }

        private Visibility _regionListVisible = Visibility.Collapsed;

        [Bindable(true)]
        public Visibility RegionListVisible
        {
            get { return _regionListVisible; }
            set
            {
                SetNotifyingProperty(() => RegionListVisible, ref _regionListVisible, value);
            }
        }

        /// <summary>
        /// Like SelectLangText, this is localized on each read without its own change notification.
        /// </summary>
        public string SelectRegionText { get { return View.GetLocalString("SelectRegion"); } }

        #region EulaVisible

        private bool _eulaAccepted = false;

        /// <summary>
        /// Gets or sets a value indicating whether the license has been accepted.
        /// </summary>
        [Bindable(true)]
        public bool EulaAccepted
        {
            get { return _eulaAccepted; }
            set
            {
                // Accepting or declining also copies the value into InstallEnabled. On a real
                // change, that setter re-applies or hides the install shield.
                SetNotifyingProperty(() => EulaAccepted, ref _eulaAccepted, value);
                InstallEnabled = value;
            }
        }

        private Visibility _eulaVisible = Visibility.Collapsed;

        /// <summary>
        /// Gets or sets the visibility of a window element.
        /// </summary>
        [Bindable(true)]
        public Visibility EulaVisible
        {
            get { return _eulaVisible; }
            set
            {
                // Marks the localized caption as changed whenever the EULA panel is toggled, so
                // the binding re-reads AcceptLicenseText in the current language.
                NotifyDependentPropertyChanged(() => AcceptLicenseText);
                SetNotifyingProperty(() => EulaVisible, ref _eulaVisible, value);
            }
        }

        [Bindable(true)]
        public string AcceptLicenseText { get { return View.GetLocalString("AcceptLicense"); } }

        #endregion EulaVisible

        private Visibility _nextButtonVisible = Visibility.Collapsed;

        /// <summary>
        /// Gets or sets the visibility of a window element.
        /// </summary>
        [Bindable(true)]
        public Visibility NextButtonVisible
        {
            get { return _nextButtonVisible; }
            set
            {
                // As with the other buttons, the caption is announced as changed together with the
                // visibility, so showing a button refreshes its localized text.
                NotifyDependentPropertyChanged(() => NextButtonText);
                SetNotifyingProperty(() => NextButtonVisible, ref _nextButtonVisible, value);
            }
        }

        [Bindable(true)]
        public string NextButtonText { get { return View.GetLocalString("Next"); } }

        private Visibility _closeButtonVisible = Visibility.Collapsed;

        /// <summary>
        /// Gets or sets the visibility of a window element.
        /// </summary>
        [Bindable(true)]
        public Visibility CloseButtonVisible
        {
            get { return _closeButtonVisible; }
            set
            {
                // Logs every assignment, including the ones made by HideAll on each screen change.
                Log.Standard("set CloseButtonVisible = " + value.ToString());
                NotifyDependentPropertyChanged(() => CloseButtonText);
                SetNotifyingProperty(() => CloseButtonVisible, ref _closeButtonVisible, value);
            }
        }

        [Bindable(true)]
        public string CloseButtonText { get { return View.GetLocalString("Close"); } }

        private string _launchButtonText = null;
        private Visibility _launchButtonVisible = Visibility.Collapsed;

        /// <summary>
        /// Gets or sets the visibility of a window element.
        /// </summary>
        [Bindable(true)]
        public Visibility LaunchButtonVisible
        {
            get { return _launchButtonVisible; }
            set
            {
                // Whatever the caller asks for, the launch button stays collapsed while
                // MivovexIsInstalled returns false. The check runs on every set, including
                // HideAll's.
                if (!ApplicationUtilities.MivovexIsInstalled())
                {
                    value = Visibility.Collapsed;
                }
                NotifyDependentPropertyChanged(() => LaunchButtonText);
                SetNotifyingProperty(() => LaunchButtonVisible, ref _launchButtonVisible, value);
            }
        }

        /// <summary>
        /// Gets or sets a value to display in a window element.
        /// </summary>
        [Bindable(true)]
        public string LaunchButtonText
        {
            get
            {
                // Falls back to the localized Launch caption the first time it is read while
                // unset. Setting null makes the next read fetch the caption again.
                if (_launchButtonText == null)
                {
                    _launchButtonText = View.GetLocalString("Launch");
                }
                return _launchButtonText;
            }
            set
            {
                SetNotifyingProperty(() => LaunchButtonText, ref _launchButtonText, value);
                NotifyDependentPropertyChanged(() => LaunchButtonText);
            }
        }

        #region CancelButton
        private bool _cancelButtonEnabled;
        /// <summary>
        /// Gets or sets a value indicating whether the property is enabled.
        /// </summary>
        [Bindable(true)]
        public bool CancelButtonEnabled
        {
            get { return _cancelButtonEnabled; }
            set
            {
                // Forwards only real changes, so assigning the current value raises nothing.
                if (_cancelButtonEnabled != value)
                {
                    SetNotifyingProperty(() => CancelButtonEnabled, ref _cancelButtonEnabled, value);
                }
            }
        }

        private Visibility _cancelButtonVisible = Visibility.Collapsed;

        /// <summary>
        /// Gets or sets the visibility of a window element.
        /// </summary>
        [Bindable(true)]
        public Visibility CancelButtonVisible
        {
            get { return _cancelButtonVisible; }
            set
            {
                NotifyDependentPropertyChanged(() => CancelButtonText);
                SetNotifyingProperty(() => CancelButtonVisible, ref _cancelButtonVisible, value);
            }
        }

        [Bindable(true)]
        public string CancelButtonText { get { return View.GetLocalString("Cancel"); } }
        #endregion

        #region InstallButton
        private bool _installEnabled;

        /// <summary>
        /// Gets or sets a value indicating whether the property is enabled.
        /// </summary>
        [Bindable(true)]
        public bool InstallEnabled
        {
            get { return _installEnabled; }
            set
            {
                // Only on a real change, this re-applies the shield value remembered in
                // _installButtonShieldVisibleWhenEnabled, and the shield setter then shows or
                // collapses it according to the new state. For example, a shield requested as
                // Visible while disabled stays Collapsed, then becomes Visible when EulaAccepted
                // turns true.
                if (_installEnabled != value)
                {
                    SetNotifyingProperty(() => InstallEnabled, ref _installEnabled, value);
                    InstallButtonShieldVisible = _installButtonShieldVisibleWhenEnabled;
                }
            }
        }

        private Visibility _installButtonVisible = Visibility.Collapsed;

        /// <summary>
        /// Gets or sets the visibility of a window element.
        /// </summary>
        [Bindable(true)]
        public Visibility InstallButtonVisible
        {
            get { return _installButtonVisible; }
            set
            {
                NotifyDependentPropertyChanged(() => InstallButtonText);
                SetNotifyingProperty(() => InstallButtonVisible, ref _installButtonVisible, value);
                // Every visibility change, including the collapse done by HideAll, copies
                // EulaAccepted into InstallEnabled. A shown Install button therefore stays
                // disabled until the license is accepted.
                InstallEnabled = EulaAccepted;
            }
        }

        [Bindable(true)]
        public string InstallButtonText { get { return View.GetLocalString("Install"); } }

        /// <summary>
        /// True when the OS major version is 6 or higher. When it is false, every shield setter in
        /// this class forces Collapsed.
        /// </summary>
        private bool NeedsUAC { get { return Environment.OSVersion.Version.Major >= 6;} }

        private Visibility _installButtonShieldVisible = Visibility.Collapsed;
        /// <summary>
        /// Gets or sets the visibility of a window element.
        /// </summary>
        [Bindable(true)]
        public Visibility InstallButtonShieldVisible
        {
            get { return _installButtonShieldVisible; }
            set
            {
                if (value == Visibility.Hidden || !NeedsUAC)
                {
                    value = Visibility.Collapsed;
                }
                // Remembers the normalized request even while Install is disabled, so that
                // InstallEnabled can re-apply it when it turns true.
                _installButtonShieldVisibleWhenEnabled = value;
                if (_installEnabled)
                {
                    SetNotifyingProperty(() => InstallButtonShieldVisible, ref _installButtonShieldVisible, value);
                }
                else
                {
                    // While Install is disabled, the shield is shown as Collapsed regardless of
                    // the request.
                    SetNotifyingProperty(() => InstallButtonShieldVisible, ref _installButtonShieldVisible, Visibility.Collapsed);
                }
            }
        }

        /// <summary>
        /// Holds the last normalized shield value that was asked for. It starts Collapsed, so
        /// enabling Install before any request shows no shield.
        /// </summary>
        private Visibility _installButtonShieldVisibleWhenEnabled = Visibility.Collapsed;
        #endregion

        #region BackButton

        private Visibility _backButtonVisible = Visibility.Collapsed;

        /// <summary>
        /// Gets or sets the visibility of a window element.
        /// </summary>
        [Bindable(true)]
        public Visibility BackButtonVisible
        {
            get { return _backButtonVisible; }
            set
            {
                SetNotifyingProperty(() => BackButtonVisible, ref _backButtonVisible, value);
                NotifyDependentPropertyChanged(() => BackButtonText);
            }
        }

        [Bindable(true)]
        public string BackButtonText { get { return View.GetLocalString("Back"); } }

        #endregion

        #region RepairButton

        private Visibility _repairButtonVisible = Visibility.Collapsed;

        /// <summary>
        /// Gets or sets the visibility of a window element.
        /// </summary>
        [Bindable(true)]
        public Visibility RepairButtonVisible
        {
            get { return _repairButtonVisible; }
            set
            {
                NotifyDependentPropertyChanged(() => RepairButtonText);
                SetNotifyingProperty(() => RepairButtonVisible, ref _repairButtonVisible, value);
            }
        }

        [Bindable(true)]
        public string RepairButtonText { get { return View.GetLocalString("Repair"); } }

        private Visibility _repairButtonShieldVisible = Visibility.Collapsed;
        /// <summary>
        /// Gets or sets the visibility of a window element.
        /// </summary>
        [Bindable(true)]
        public Visibility RepairButtonShieldVisible
        {
            get { return _repairButtonShieldVisible; }
            set {
                if (value == Visibility.Hidden || !NeedsUAC)
                {
                    value = Visibility.Collapsed;
                }
                // Logs the value after normalization, so the log shows what the view actually
                // receives.
                Log.Verbose("RepairButtonShieldVisible = " + value.ToString());
                SetNotifyingProperty(() => RepairButtonShieldVisible, ref _repairButtonShieldVisible, value);
            }
        }
        #endregion

        #region UninstallButton
        private Visibility _uninstallButtonVisible = Visibility.Collapsed;

        /// <summary>
        /// Gets or sets the visibility of a window element.
        /// </summary>
        [Bindable(true)]
        public Visibility UninstallButtonVisible
        {
            get { return _uninstallButtonVisible; }
            set
            {
                NotifyDependentPropertyChanged(() => UninstallButtonText);
                SetNotifyingProperty(() => UninstallButtonVisible, ref _uninstallButtonVisible, value);
            }
        }

        [Bindable(true)]
        public string UninstallButtonText { get { return View.GetLocalString("Uninstall"); } }

        private Visibility _uninstallButtonShieldVisible = Visibility.Collapsed;
        /// <summary>
        /// Gets or sets the visibility of a window element.
        /// </summary>
        [Bindable(true)]
        public Visibility UninstallButtonShieldVisible
        {
            get { return _uninstallButtonShieldVisible; }
            set {
                if (value == Visibility.Hidden || !NeedsUAC)
                {
                    value = Visibility.Collapsed;
                }
                // Same normalization and logging as the repair shield.
                Log.Verbose("UninstallButtonShieldVisible = " + value.ToString());
                SetNotifyingProperty(() => UninstallButtonShieldVisible, ref _uninstallButtonShieldVisible, value);
            }
        }
        #endregion

        #region OpenLogButton
        private Visibility _openLogButtonVisible = Visibility.Collapsed;

        /// <summary>
        /// Gets or sets the visibility of a window element.
        /// </summary>
        [Bindable(true)]
        public Visibility OpenLogButtonVisible
        {
            get { return _openLogButtonVisible; }
            set
            {
                NotifyDependentPropertyChanged(() => OpenLogButtonText);
                SetNotifyingProperty(() => OpenLogButtonVisible, ref _openLogButtonVisible, value);
            }
        }

        [Bindable(true)]
        public string OpenLogButtonText { get { return View.GetLocalString("OpenLog"); } }
        #endregion

        private string _titlePre = "";

        /// <summary>
        /// Gets or sets a value to display in a window element.
        /// </summary>
        [Bindable(true)]
        public string TitlePre
        {
            get { return _titlePre; }
            set { SetNotifyingProperty(() => TitlePre, ref _titlePre, value); }
        }

        private string _titleBold = "";

        /// <summary>
        /// Gets or sets a value to display in a window element.
        /// </summary>
        [Bindable(true)]
        public string TitleBold
        {
            get { return _titleBold; }
            set { SetNotifyingProperty(() => TitleBold, ref _titleBold, value); }
        }

        private string _titlePost = "";

        /// <summary>
        /// Gets or sets a value to display in a window element.
        /// </summary>
        [Bindable(true)]
        public string TitlePost
        {
            get { return _titlePost; }
            set { SetNotifyingProperty(() => TitlePost, ref _titlePost, value); }
        }

        private string _information = "";

        /// <summary>
        /// Gets or sets a value to display in a window element.
        /// </summary>
        [Bindable(true)]
        public string Information
        {
            get { return _information; }
            set { SetNotifyingProperty(() => Information, ref _information, value); }
        }

        private string _errorInformation = "";

        /// <summary>
        /// Gets or sets a value to display in a window element.
        /// </summary>
        [Bindable(true)]
        public string ErrorInformation
        {
            get { return _errorInformation; }
            set {
                // Every error text is logged, including repeats of the same text.
                Log.Standard("ErrorInformation = " + value);
                SetNotifyingProperty(() => ErrorInformation, ref _errorInformation, value);
            }
        }

        private string _additionalInformation = "";

        /// <summary>
        /// Gets or sets a value to display in a window element.
        /// </summary>
        [Bindable(true)]
        public string AdditionalInformation
        {
            get { return _additionalInformation; }
            set
            {
                // Pushed to the view together with the localized AlternateInstaller string, and
                // only when the text changes. No property change notification is raised here.
                if (value != _additionalInformation)
                {
                    View.SetAdditionalInformation(value, View.GetLocalString("AlternateInstaller"));
                    _additionalInformation = value;
                }
            }
        }

        private string _additionalInfoHyperlink = "";

        /// <summary>
        /// Gets or sets a value to display in a window element.
        /// </summary>
        [Bindable(true)]
        public string AdditionalInfoHyperlink
        {
            get
            {
                return _additionalInfoHyperlink;
            }
            set
            {
                // Sent to the view only when it differs from the stored link. No property change
                // notification is raised.
                if (value != _additionalInfoHyperlink)
                {
                    View.SetAdditionalInfoHyperlink(value);
                    _additionalInfoHyperlink = value;
                }
            }
        }

        private string _backgroundImage = "";

        [Bindable(true)]
        public string BackgroundImage
        {
            get { return _backgroundImage; }
            set { SetNotifyingProperty(() => BackgroundImage, ref _backgroundImage, value); }
        }

        #region ProgressBar and Spinner

        private Visibility _progressBarVisible = Visibility.Collapsed;

        /// <summary>
        /// Gets or sets the visibility of a window element.
        /// </summary>
        [Bindable(true)]
        public Visibility ProgressBarVisible
        {
            get { return _progressBarVisible; }
            set { SetNotifyingProperty(() => ProgressBarVisible, ref _progressBarVisible, value); }
        }

        private int _installationProgress = 0;

        [Bindable(true)]
        public int InstallationProgress
        {
            get { return _installationProgress; }
            set
            {
                SetNotifyingProperty(() => InstallationProgress, ref _installationProgress, value);

                // Converts a percentage into the fraction the taskbar expects; for example, 45
                // gives 0.45. There is no clamping here, and ChangeState is called with Normal
                // state and empty text on every set, even when the value is unchanged.
                double progressFraction = this.InstallationProgress / 100.0;
                View.ChangeState(TaskbarItemProgressState.Normal, progressFraction, "");
            }
        }

        private Visibility _progressSpinnerVisible = Visibility.Collapsed;

        /// <summary>
        /// Gets or sets the visibility of a window element.
        /// </summary>
        [Bindable(true)]
        public Visibility ProgressSpinnerVisible
        {
            get { return _progressSpinnerVisible; }
            // The spinner is independent of InstallationProgress and is shown only by
            // ShowUninstallingPerUser.
            set { SetNotifyingProperty(() => ProgressSpinnerVisible, ref _progressSpinnerVisible, value); }
        }
        #endregion

        /// <summary>
        /// Read-only color text fixed at construction and passed through unchanged for the view to
        /// bind.
        /// </summary>
        [Bindable(true)]
        public string TextColor { get { return _textColor; } }
    }
}
