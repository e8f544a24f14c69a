/*
 * Turns each button click and list selection into an event for whatever drives the installer.
 * Text, progress and link updates come back through methods that run on the window's dispatcher.
 * Strings come from the dictionary loaded by SelectedLanguageTag, which the constructor sets from
 * the configured language when it is supported and from the first supported tag otherwise. The
 * fill methods and the selection handlers share the _filling flag, so refilling a list does not
 * raise LanguageSelected or RegionSelected.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Windows.Shell;

namespace BootstrapperApp.Views
{
    /// <summary>
    /// The installer window. Its pages show and hide through the bindings to InstallerStateData;
    /// its strings come from Resources/Strings.&lt;language&gt;.xaml, where _PRODUCTNAME_ stands for
    /// the product. The state table calls in from the engine's thread, so changes to the window's
    /// elements run on the window's thread.
    /// </summary>
    public partial class MainView : Window, IMainView
    {
        private const string ProductNamePlaceholder = "_PRODUCTNAME_";
        private static readonly string[] SupportedLanguageTags = { "en" };

        private ResourceDictionary _strings;
        private string _selectedLanguageTag;
        /// <summary>
        /// Empty until ProductName is set, so placeholders become empty text before then.
        /// </summary>
        private string _productName = "";
        /// <summary>
        /// True only while a list is being refilled; the selection handlers ignore any change made
        /// during that time.
        /// </summary>
        private bool _filling;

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

        public MainView()
        {
            InitializeComponent();
            InstallShield.Source = RepairShield.Source = UninstallShield.Source = StockIcons.Shield;
            InstallAdminShield.Source = UninstallAdminShield.Source = StockIcons.Shield;

            string configLanguage = new ConfigUtils().GetPrintApplicationLanguage();
            GotLangaugeFromUserConfig = SupportedLanguageTags.Contains(configLanguage);
            // Only "en" is supported, so any other configured language falls back to English and
            // GotLangaugeFromUserConfig is set false.
            SelectedLanguageTag = GotLangaugeFromUserConfig ? configLanguage : SupportedLanguageTags[0];
        }

        public bool GotLangaugeFromUserConfig { get; set; }

        public string ProductName
        {
            set { _productName = value; }
        }

        public string SelectedLanguageTag
        {
            get { return _selectedLanguageTag; }
            set
            {
                // The dictionary is loaded before the tag is stored, so if loading throws, the old
                // tag and strings remain.
                _strings = (ResourceDictionary)Application.LoadComponent(
                    new Uri("/BootstrapperApp;component/src/Resources/Strings." + value + ".xaml", UriKind.Relative));
                _selectedLanguageTag = value;
            }
        }

        /// <summary>
        /// A key with no string is returned as it is.
        /// </summary>
        public string GetLocalString(string key, string productName = null)
        {
            // Example: "Install _PRODUCTNAME_" with no productName argument and a stored product
            // name of Foo gives "Install Foo".
            return ((_strings[key] as string) ?? key).Replace(ProductNamePlaceholder, productName ?? _productName);
        }

        public string GetLocalString(string key, IDictionary<string, string> paramVals)
        {
            // Each pair replaces its key text in the already localized string, in dictionary
            // order, so a value that contains a later key is replaced too.
            return paramVals.Aggregate(GetLocalString(key), (text, param) => text.Replace(param.Key, param.Value));
        }

        public void ChangeState(TaskbarItemProgressState State, double Progress, string Tooltip)
        {
            // Dispatcher.Invoke is synchronous, so the calling thread waits until the taskbar has
            // been updated.
            Dispatcher.Invoke(() =>
            {
                TaskbarInfo.ProgressState = State;
                TaskbarInfo.ProgressValue = Progress;
                TaskbarInfo.Description = Tooltip;
            });
        }

        public void FillLanguagesInfo()
        {
            Dispatcher.Invoke(() =>
            {
                _filling = true;
                LanguageList.ItemsSource = SupportedLanguageTags.Select(tag => new CultureInfo(tag)).ToList();
                // The selection is left empty for the user to choose. The SelectionChanged raised
                // here is ignored because _filling is set.
                LanguageList.SelectedIndex = -1;
                _filling = false;
            });
        }

        public void FillRegionsInfo()
        {
            Dispatcher.Invoke(() =>
            {
                _filling = true;
                // Several cultures share one region, for example en-US and es-US both give US. So
                // one entry per region name is kept, then sorted by display name.
                RegionList.ItemsSource = CultureInfo.GetCultures(CultureTypes.SpecificCultures)
                    .Select(culture => new RegionInfo(culture.Name))
                    .GroupBy(region => region.Name).Select(group => group.First())
                    .OrderBy(region => region.DisplayName).ToList();
                RegionList.SelectedIndex = -1;
                _filling = false;
            });
        }

        public void SetLicenseText(string licenseText)
        {
            Dispatcher.Invoke(() => LicenseTextBox.Text = licenseText);
        }

        public void SetAdditionalInformation(string additionalInfo, string installerString)
        {
            Dispatcher.Invoke(() => AdditionalInformationText.Text = additionalInfo);
        }

        public void SetAdditionalInfoHyperlink(string hyperlink)
        {
            Dispatcher.Invoke(() =>
            {
                AdditionalInfoLink.Inlines.Clear();
                // A null or empty link gets no target and shows empty text. A non-empty string
                // must be an absolute URI, or the Uri constructor throws.
                AdditionalInfoLink.NavigateUri = string.IsNullOrEmpty(hyperlink) ? null : new Uri(hyperlink);
                AdditionalInfoLink.Inlines.Add(hyperlink ?? "");
            });
        }

        private void AdditionalInfoLink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Opens the address with the shell's default handler, and marking the event handled
            // stops the Hyperlink from navigating itself.
            Process.Start(e.Uri.AbsoluteUri);
            e.Handled = true;
        }

        private void LanguageList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A null selection occurs when the list is cleared, so it raises nothing.
            if (_filling || LanguageList.SelectedItem == null)
            {
                return;
            }
            // Reloads the strings for the chosen language before listeners are told, so they read
            // the new language.
            SelectedLanguageTag = ((CultureInfo)LanguageList.SelectedItem).Name;
            LanguageSelected?.Invoke(this, EventArgs.Empty);
        }

        private void RegionList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_filling || RegionList.SelectedItem == null)
            {
                return;
            }
            // The licence text comes from the current language's EulaText entry, or is the key
            // itself if that entry is missing.
            RegionSelected?.Invoke(this, new RegionSelectedArgs(GetLocalString("EulaText")));
        }

        /// <summary>
        /// Each click handler only raises its event; the listener decides what the button does.
        /// </summary>
        private void NextButton_Click(object sender, RoutedEventArgs e) { NextButtonPressed?.Invoke(this, EventArgs.Empty); }
        private void InstallButton_Click(object sender, RoutedEventArgs e) { InstallButtonPressed?.Invoke(this, EventArgs.Empty); }
        private void RepairButton_Click(object sender, RoutedEventArgs e) { RepairButtonPressed?.Invoke(this, EventArgs.Empty); }
        private void UninstallButton_Click(object sender, RoutedEventArgs e) { UninstallButtonPressed?.Invoke(this, EventArgs.Empty); }
        private void OpenLogButton_Click(object sender, RoutedEventArgs e) { OpenLogButtonPressed?.Invoke(this, EventArgs.Empty); }
        private void CloseButton_Click(object sender, RoutedEventArgs e) { CloseButtonPressed?.Invoke(this, EventArgs.Empty); }
        private void LaunchButton_Click(object sender, RoutedEventArgs e) { LaunchButtonPressed?.Invoke(this, EventArgs.Empty); }
        private void CancelButton_Click(object sender, RoutedEventArgs e) { CancelButtonPressed?.Invoke(this, EventArgs.Empty); }
        private void BackButton_Click(object sender, RoutedEventArgs e) { BackButtonPressed?.Invoke(this, EventArgs.Empty); }
    }
}
