/*
 * Holds the bindable state of the installer window: button texts, visibilities and enabled flags,
 * title parts, progress and information text. It also has Show methods, each of which switches the
 * window to one screen. Getter-only texts cannot be set through this interface, while visibilities
 * and flags have setters so the Show methods and other code can toggle them. Visibility is the WPF
 * enum, so a control can be Collapsed or Hidden rather than just off.
 */
using System;
using System.Windows;

namespace BootstrapperApp
{
    public interface IInstallerStateData
    {
        string AcceptLicenseText { get; }
        string AdditionalInformation { get; set; }
        string BackButtonText { get; }
        Visibility BackButtonVisible { get; set; }
        string BackgroundImage { get; set; }
        bool CancelButtonEnabled { get; set; }
        string CancelButtonText { get; }
        Visibility CancelButtonVisible { get; set; }
        string LaunchButtonText { get; set; }
        Visibility LaunchButtonVisible { get; set; }
        string CloseButtonText { get; }
        Visibility CloseButtonVisible { get; set; }
        bool EulaAccepted { get; set; }
        Visibility EulaVisible { get; set; }
        string Information { get; set; }
        Visibility InstallAdminAdviceShieldVisible { get; set; }
        Visibility InstallAdminAdviceVisible { get; set; }
        int InstallationProgress { get; set; }
        Visibility InstallButtonShieldVisible { get; set; }
        string InstallButtonText { get; }
        Visibility InstallButtonVisible { get; set; }
        bool InstallEnabled { get; set; }
        string InstallerDisplayName { get; set; }
        string InstallerVersionDisplay { get; set; }
        bool MigrationInstall { get; set; }
        string NextButtonText { get; }
        Visibility NextButtonVisible { get; set; }

        string OpenLogButtonText { get; }
        Visibility OpenLogButtonVisible { get; set; }

        Visibility ProgressBarVisible { get; set; }

        Visibility ProgressSpinnerVisible { get; set; }
        Visibility RepairButtonShieldVisible { get; set; }
        string RepairButtonText { get; }

        Visibility RepairButtonVisible { get; set; }

        string SelectLangText { get; }
        Visibility LangListVisible { get; set; }

        string SelectRegionText { get; }
        Visibility RegionListVisible { get; set; }

        string TextColor { get; }
        /// <summary>
        /// The title comes in three settable pieces, so the middle piece can be styled apart from
        /// the text around it.
        /// </summary>
        string TitleBold { get; set; }
        string TitlePost { get; set; }
        string TitlePre { get; set; }
        Visibility UninstallAdminAdviceShieldVisible { get; set; }
        Visibility UninstallAdminAdviceVisible { get; set; }
        Visibility UninstallButtonShieldVisible { get; set; }
        string UninstallButtonText { get; }
        Visibility UninstallButtonVisible { get; set; }
        void ShowConfirmUninstallPerUserPrompt(string title, bool needsElevation);
        /// <summary>
        /// ShowError takes a general failure reason, an MSI reason, a numeric code and the version
        /// already present, plus flags that decide whether to offer opening the log and a launch
        /// button.
        /// </summary>
        void ShowError(string title, string failureReason, string msiFailureReason, int failureCode, Version existingVersion, bool showOpenLog, bool showLaunchButton);
        void ShowRegionSelection();
        /// <summary>
        /// Several Show methods take needsElevation, so a screen can show the shield on its action
        /// buttons when administrator rights are required.
        /// </summary>
        void ShowEULA(string title, string region, bool needsElevation, bool skipChecks);
        void ShowFinished(string title, string additionalInfo, bool showLaunchButton);
        void ShowLanguageSelection();
        void ShowModify(string title, bool needsElevation);
        void ShowWaitingForAppToClose();
        void ShowPleaseWait(bool preventClose);
        void ShowPreparing(string title, string subTitle = "");
        void ShowProgress(string title);
        void ShowTitle(string title);
        void ShowUninstallingPerUser(string title);
        void UpdateVersionDisplay();
    }
}
