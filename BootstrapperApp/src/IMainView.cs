/*
 * Describes the main installer window. It inherits the button and selection events and adds window
 * position, data context, the Closing and Closed events, taskbar progress through the WPF
 * TaskbarItemProgressState, and localised string lookup.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Shell;

namespace BootstrapperApp
{
    public interface IMainView : IButtonPresses
    {
        bool GotLangaugeFromUserConfig { get; set; }
        string ProductName { set; }
        string SelectedLanguageTag { get; set; }
        object DataContext { get; set; }
        double Top { get; set; }
        double Left { get; set; }

        void ChangeState(TaskbarItemProgressState State, double Progress, string Tooltip);
        void FillLanguagesInfo();
        void FillRegionsInfo();
        /// <summary>
        /// Localised lookup has two forms: one takes an optional product name, the other takes a
        /// dictionary of parameter values keyed by name.
        /// </summary>
        string GetLocalString(string key, string productName = null);
        string GetLocalString(string key, IDictionary<string, string> paramVals);
        void InitializeComponent();
        void SetLicenseText(string licenseText);
        void SetAdditionalInformation(string additionalInfo, string installerString);
        void SetAdditionalInfoHyperlink(string hyperlink);
        event EventHandler Closed;
        event CancelEventHandler Closing;
        void Show();
    }
}
