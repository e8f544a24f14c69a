/*
 * Drives a form that collects a DICOM input folder, printer platform, material, coating thickness
 * and output name, and checks every edit through RunValidation, which fills FormState and copies
 * its validity into ProcessingState. ProcessingState flags decide each command's CanExecute, and
 * its change events refresh the commands and the status-box properties. A run has two steps:
 * loading the HU profile reads the scan kVp and picks a calibration profile into
 * SelectedProfileSummary, then processing builds its request from that summary and runs the DICOM
 * service on a background task. A warning result pauses the run until the user continues or goes
 * back; cancellation and exceptions reset to the editable form.
 */
using DicomToPrint.Commands;
using DicomToPrint.Helpers;
using DicomToPrint.Interfaces;
using DicomToPrint.Models;
using DicomToPrint.Resources;
using NotificationService;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Common.LoggerWrapper;
using Common.Shared;
using DicomToPrint.Models.Profiles;
using ValidationResult = DicomToPrint.Models.ValidationResult;

namespace DicomToPrint.ViewModels
{
    public class StartupViewModel : ViewModelBase
    {
        #region constructor

        /// <summary>
        /// Injected services. Only _profilesService is null-checked before use, in OnLoadHuProfile
        /// and UpdateSelectedProfileSummary.
        /// </summary>
        private readonly IMaterialService _materialService;
        private readonly IDicomService _dicomService;
        private readonly IProfilesService _profilesService;
        private readonly IUserPreferences _userPreferences;
        private readonly IFileSystemService _fileSystemService;
        private readonly IConfirmationService _confirmationService;

        public StartupViewModel(
            IMaterialService materialService,
            IDicomService dicomService,
            IProfilesService profilesService,
            IUserPreferences userPreferences,
            IFileSystemService fileSystemService,
            IConfirmationService confirmationService)
        {
            _materialService = materialService;
            _dicomService = dicomService;
            _profilesService = profilesService;
            _userPreferences = userPreferences;
            _fileSystemService = fileSystemService;
            _confirmationService = confirmationService;

            // Backing fields are set directly because the setters would call LoadMaterials and
            // RunValidation before AvailableMaterials, FormState and ProcessingState exist.
            _selectedPlatform = PrinterPlatform.J850DigitalAnatomy;
            _coatingThicknessText = DicomToPrintConsts.DefaultCoatingThickness;
            _inputFolderPath = _userPreferences.InputFolderPath;
            // Starts empty; ExecuteProcessingPipelineAsync fills in and creates a default folder
            // derived from the input folder when it is still blank.
            _targetFolderPath = string.Empty;

            ProcessingState = new ProcessingStateManager();
            FormState = new FormValidationState();
            // These handlers forward state changes to command re-evaluation and to the status-box
            // bindings.
            ProcessingState.PropertyChanged += OnProcessingStatePropertyChanged;
            FormState.PropertyChanged += OnFormStatePropertyChanged;

            AvailableMaterials = new ObservableCollection<MaterialProfile>();

            SelectInputFolderCommand = new RelayCommand(OnSelectInputFolder);
            BrowseTargetFolderCommand = new RelayCommand(OnBrowseTargetFolder);
            // Going back is offered only while a warning or an error is showing.
            WarningBackCommand = new RelayCommand(
                OnBackFromWarningOrError,
                () => ProcessingState.HasProcessingWarning || ProcessingState.HasProcessingError);
            CancelCommand = new RelayCommand(OnCancelProcessing, () => ProcessingState.CanCancel);
            // OnProcessFileAsync also sends the user to profile loading or back to the form,
            // depending on the current state.
            ProcessFileCommand = new AsyncRelayCommand(OnProcessFileAsync, () => ProcessingState.CanProcess);
            ContinueAnywayCommand = new AsyncRelayCommand(OnContinueAnywayAsync, () => ProcessingState.HasProcessingWarning);
            ReloadHuProfileCommand = new RelayCommand(OnLoadHuProfile, () => ProcessingState.IsFormInputEnabled);
            BackToFormCommand = new RelayCommand(OnBackToForm, () => ProcessingState.IsReloadProfileButtonVisible);

            // If LoadMaterials leaves SelectedMaterial unchanged, for example null when no default
            // matches, the setter skips validation, so this explicit call makes sure FormState is
            // filled at startup.
            LoadMaterials();
            RunValidation();
        }

        #endregion

        #region state managers

        public ProcessingStateManager ProcessingState { get; }
        public FormValidationState FormState { get; }

        #endregion

        #region services

        public IProfilesService ProfilesService => _profilesService;
        #endregion


        #region tracking variables

        /// <summary>
        /// _taskHelper is kept so CancelProcess can reach the current run. _operationId gets a new
        /// GUID for each run. _ignoreWarningsForCurrentRun is set by ContinueAnyway, and while it
        /// is set a non-OK result is reported as an error, not as a warning.
        /// </summary>
        private TaskHelper _taskHelper;
        private string _operationId;
        private bool _ignoreWarningsForCurrentRun;

        #endregion

        #region form inputs

        private PrinterPlatform _selectedPlatform;
        public PrinterPlatform SelectedPlatform
        {
            get => _selectedPlatform;
            set
            {
                // A platform change rebuilds the material list first, so validation sees the
                // material that is selected for the new platform.
                if (SetProperty(ref _selectedPlatform, value))
                {
                    LoadMaterials();
                    RunValidation();
                }
            }
        }

        private string _inputFolderPath;
        public string InputFolderPath
        {
            get => _inputFolderPath;
            set
            {
                if (SetProperty(ref _inputFolderPath, value))
                {
                    RunValidation();
                }
            }
        }

        private string _targetFolderPath;
        public string TargetFolderPath
        {
            get => _targetFolderPath;
            set
            {
                // Typing an output folder is optional. A blank value is replaced at processing
                // time.
                if (SetProperty(ref _targetFolderPath, value))
                {
                    RunValidation();
                }
            }
        }

        private string _gcvfFileName = "Output Model";
        public string GcvfFileName
        {
            get => _gcvfFileName;
            set { if (SetProperty(ref _gcvfFileName, value)) RunValidation(); }
        }

        private string _coatingThicknessText;
        public string CoatingThicknessText
        {
            get => _coatingThicknessText;
            set { if (SetProperty(ref _coatingThicknessText, value)) RunValidation(); }
        }

        public ObservableCollection<MaterialProfile> AvailableMaterials { get; }

        private MaterialProfile _selectedMaterial;

        public MaterialProfile SelectedMaterial
        {
            get => _selectedMaterial;
            set { if (SetProperty(ref _selectedMaterial, value)) RunValidation(); }
        }

        /// <summary>
        /// The window needs confirmation to close while a validation or processing stage is active.
        /// </summary>
        public bool CanCloseWithoutConfirmation => !ProcessingState.IsProcessing && !ProcessingState.IsValidating;

        #endregion

        #region display state for StatusBox

        /// <summary>
        /// Order of precedence: success text, then the validating notice, then the form's
        /// validation message. TryFindResource returns null when the key is missing, and the cast
        /// gives null when the resource is not a string.
        /// </summary>
        public string StatusDisplayMessage
        {
            get
            {
                if (ProcessingState.HasProcessingSuccess)
                {
                    return Application.Current?.TryFindResource("Status.ModelCreatedSuccessfully") as string;
                }

                if (ProcessingState.IsValidating)
                {
                    return Application.Current?.TryFindResource("Status.ValidationMayTakeMinutes") as string;
                }

                return FormState.ValidationMessage;
            }
        }

        /// <summary>
        /// Active stages are shown as they are. When idle, a non-empty validation message forces
        /// Error, so an invalid form shows as an error without any run.
        /// </summary>
        public ProcessingStage StatusDisplayStage
        {
            get
            {
                switch (ProcessingState.Stage)
                {
                    case ProcessingStage.Validating:
                    case ProcessingStage.Processing:
                    case ProcessingStage.Warning:
                    case ProcessingStage.Error:
                        return ProcessingState.Stage;
                    default:
                        return string.IsNullOrEmpty(FormState.ValidationMessage)
                            ? ProcessingState.Stage
                            : ProcessingStage.Error;
                }
            }
        }

        #endregion

        #region StartupViewModel

        /// <summary>
        /// Holds the DICOM kVp first, then the matched profile's CtTubeVoltage when one is found.
        /// It is cleared by OnBackToForm.
        /// </summary>
        private int? _currentKvp;
        public int? CurrentKvp
        {
            get => _currentKvp;
            set => SetProperty(ref _currentKvp, value);
        }

        /// <summary>
        /// Replaced as a whole object through the private setter, so bindings get a single change
        /// notification. An empty instance means that no profile is loaded.
        /// </summary>
        private SelectedProfileSummary _selectedProfileSummary = new SelectedProfileSummary();

        public SelectedProfileSummary SelectedProfileSummary
        {
            get => _selectedProfileSummary;
            private set => SetProperty(ref _selectedProfileSummary, value);
        }

        #endregion

        #region commands

        public ICommand SelectInputFolderCommand { get; }
        public ICommand BrowseTargetFolderCommand { get; }
        public ICommand ProcessFileCommand { get; }
        public ICommand ContinueAnywayCommand { get; }
        public ICommand CancelCommand { get; }
        public ICommand WarningBackCommand { get; }
        public ICommand ReloadHuProfileCommand { get; }
        public ICommand BackToFormCommand { get; }

        /// <summary>
        /// Does nothing until the first run creates a TaskHelper. OnCancelProcessing calls it only
        /// after ProcessingState has recorded the request.
        /// </summary>
        public void CancelProcess()
        {
            _taskHelper?.Cancel();
        }

        #endregion

        #region event handlers

        private void OnProcessingStatePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only flags that feed CanExecute predicates cause the commands to be re-queried.
            if (e.PropertyName == nameof(ProcessingStateManager.CanProcess) ||
                e.PropertyName == nameof(ProcessingStateManager.CanCancel) ||
                e.PropertyName == nameof(ProcessingStateManager.HasProcessingError) ||
                e.PropertyName == nameof(ProcessingStateManager.HasProcessingWarning) ||
                e.PropertyName == nameof(ProcessingStateManager.HasProcessingSuccess))
            {
                RaiseCommandCanExecuteChanged();
            }

            // Error and success mark the end of a run, so the close-confirmation rule is announced
            // again then.
            if (e.PropertyName == nameof(ProcessingStateManager.HasProcessingError) ||
                e.PropertyName == nameof(ProcessingStateManager.HasProcessingSuccess))
            {
                OnPropertyChanged(nameof(CanCloseWithoutConfirmation));
            }

            if (e.PropertyName == nameof(ProcessingStateManager.Stage) ||
                e.PropertyName == nameof(ProcessingStateManager.HasProcessingSuccess))
            {
                OnPropertyChanged(nameof(StatusDisplayMessage));
                OnPropertyChanged(nameof(StatusDisplayStage));
            }
        }

        private void OnFormStatePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Validity is copied into ProcessingState, whose flags gate the commands, and then the
            // commands are re-queried.
            if (e.PropertyName == nameof(FormValidationState.IsFormValid))
            {
                ProcessingState.IsFormValid = FormState.IsFormValid;
                RaiseCommandCanExecuteChanged();
            }

            if (e.PropertyName == nameof(FormValidationState.ValidationMessage))
            {
                OnPropertyChanged(nameof(StatusDisplayMessage));
                OnPropertyChanged(nameof(StatusDisplayStage));
            }
        }

        private void LoadMaterials()
        {
            // Captured before Clear, because clearing the list does not reset the field but the
            // match below needs the old name.
            var previousMaterial = _selectedMaterial;
            var materials = _materialService.GetMaterialsForPlatform(_selectedPlatform);

            AvailableMaterials.Clear();
            foreach (var material in materials)
                AvailableMaterials.Add(material);

            // Matching is by Name, so the selection points at the instance in the new list. If the
            // old name is missing, the platform default is chosen by name; when that is also
            // absent, the result is null.
            if (previousMaterial != null &&
                materials.Any(m => m.Name == previousMaterial.Name))
            {
                SelectedMaterial = AvailableMaterials.First(m => m.Name == previousMaterial.Name);
            }
            else
            {
                SelectedMaterial = AvailableMaterials.FirstOrDefault(
                    m => m.Name == _materialService.GetDefaultMaterial(_selectedPlatform).Name);
            }
        }

        private void RunValidation()
        {
            // Every field is validated together from the backing fields, so one edit also updates
            // messages that depend on other fields.
            var results = FormValidator.ValidateAll(
                _selectedPlatform,
                _inputFolderPath,
                _targetFolderPath,
                _gcvfFileName,
                _coatingThicknessText,
                _selectedMaterial);

            FormState.ApplyResults(results);
            // Copied here as well, so ProcessingState stays in step even when FormState raises no
            // IsFormValid change.
            ProcessingState.IsFormValid = FormState.IsFormValid;
            RaiseCommandCanExecuteChanged();
        }

        private void OnSelectInputFolder()
        {
            // A null result means the dialog was dismissed, and the current path is kept.
            var folder = FolderDialog.SelectFolder(
                "Select input DICOM folder",
                InputFolderPath);

            if (folder != null)
            {
                InputFolderPath = folder;
                // Only the input folder is saved to user preferences. The target folder starts
                // empty every session.
                _userPreferences.InputFolderPath = folder;
                _userPreferences.Save();
            }
        }

        private void OnBrowseTargetFolder()
        {
            var folder = FolderDialog.SelectFolder(
                "Select target output folder",
                TargetFolderPath);

            if (folder != null)
                TargetFolderPath = folder;
        }

        private async Task OnProcessFileAsync()
        {
            // The process button has three roles, checked in this order. After success or error it
            // resets the form. Without a loaded profile it loads one. Otherwise it starts a
            // validated run.
            if (ProcessingState.HasProcessingSuccess || ProcessingState.HasProcessingError)
            {
                OnBackFromWarningOrError();
                return;
            }

            if (!ProcessingState.IsProfileLoaded)
            {
                OnLoadHuProfile();
                return;
            }

            // Cleared so that a fresh run reports warnings again, even after an earlier
            // ContinueAnyway.
            _ignoreWarningsForCurrentRun = false;

            if (!ProcessingState.CanProcess)
            {
                return;
            }

            // The validation stage is entered before the pipeline runs, so the status box shows
            // the validating notice during the service call.
            ProcessingState.BeginValidation();
            await ExecuteProcessingPipelineAsync();
        }

        private void OnLoadHuProfile()
        {
            if (!ProcessingState.IsFormInputEnabled)
            {
                return;
            }

            Logger.Instance.Info("Loading HU profile.");

            try
            {
                // A failed reload is logged, and loading continues with the profiles that are
                // already held.
                _profilesService?.Reload();
            }
            catch (Exception ex)
            {
                Logger.Instance.Error("Failed to reload profiles before loading the HU profile.", ex);
            }

            // Uses the current culture. A parse failure is only logged, and the form shows no
            // message for it.
            if (!double.TryParse(CoatingThicknessText, out var coatingThickness))
            {
                Logger.Instance.Error("Failed to parse CoatingThicknessText");
                return;
            }

            if (SelectedMaterial == null)
            {
                Logger.Instance.Error("No material is selected.");
                return;
            }

            // Reads the scan kVp from the DICOM folder for the chosen platform, thickness and
            // material.
            var scanPowerResult = _dicomService.GetScanPower(
                InputFolderPath,
                SelectedPlatform,
                coatingThickness,
                SelectedMaterial.Name);

            if (!scanPowerResult.IsSuccess)
            {
                var errorMessage = GetDicomToPrintErrorMessage(scanPowerResult.Status);

                // The failure is attached to the InputFolder field, so it appears as that field's
                // validation error, and the profile stays unloaded.
                FormState.ApplyResult(new ValidationResult(ValidationField.InputFolder, errorMessage));
                ProcessingState.IsFormValid = FormState.IsFormValid;
                RaiseCommandCanExecuteChanged();
                return;
            }

            CurrentKvp = scanPowerResult.Kvp;
            UpdateSelectedProfileSummary(scanPowerResult.Kvp);

            // From here on OnProcessFileAsync goes past the profile step and starts processing.
            ProcessingState.IsProfileLoaded = true;
            RaiseCommandCanExecuteChanged();
        }

        private void OnBackToForm()
        {
            if (!ProcessingState.IsReloadProfileButtonVisible)
            {
                return;
            }

            Logger.Instance.Info("Returning to the editable form from the loaded HU profile.");

            // Clearing these brings back the state before the profile was loaded, so the next
            // process click loads the profile again.
            ProcessingState.IsProfileLoaded = false;
            CurrentKvp = null;
            SelectedProfileSummary = new SelectedProfileSummary();

            RunValidation();
            RaiseCommandCanExecuteChanged();
        }

        private void UpdateSelectedProfileSummary(int dicomKvp)
        {
            ProfileEntry selectedProfile = null;

            try
            {
                if (_profilesService != null)
                {
                    // ProfileSelector picks from every held profile. An exception is logged and
                    // treated the same as finding no profile.
                    selectedProfile = ProfileSelector.SelectForKvp(_profilesService.GetAll(), dicomKvp);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error("Failed to select a calibration profile for the loaded DICOM kVp.", ex);
                selectedProfile = null;
            }

            // Built with the raw DICOM kVp and the profile, which may be null.
            SelectedProfileSummary = new SelectedProfileSummary(dicomKvp, selectedProfile);

            if (selectedProfile?.Profile != null)
            {
                // Example: a DICOM kVp of 100 matched to a profile whose CtTubeVoltage is 120
                // shows 120. With no match it stays at 100.
                CurrentKvp = selectedProfile.Profile.CtTubeVoltage;
                Logger.Instance.Info($"Selected Profile for CtTubeVoltage: {dicomKvp}, {selectedProfile}");
            }
            else
            {
                CurrentKvp = dicomKvp;
            }
        }

        private async Task OnContinueAnywayAsync()
        {
            // Reachable only from the warning stage.
            if (!ProcessingState.HasProcessingWarning)
            {
                return;
            }

            _ignoreWarningsForCurrentRun = true;

            // The warning text is cleared and the run moves straight to processing, and the
            // service is called with skipValidation set to true.
            FormState.ClearMessage();
            ProcessingState.BeginProcessingDirectly();
            await ExecuteProcessingPipelineAsync(skipValidation: true);
        }

        private async Task ExecuteProcessingPipelineAsync(bool skipValidation = false)
        {
            Logger.Instance.Info("Running pre-processing validation.");
            try
            {
                // A parse failure returns without any status change. The finally block still
                // refreshes the commands.
                if (!double.TryParse(CoatingThicknessText, out var coatingWidth))
                {
                    Logger.Instance.Error("Failed to parse CoatingThicknessText");
                    return;
                }
                // The default path is created before it is used, and it is assigned through the
                // property, which runs validation again.
                if (string.IsNullOrWhiteSpace(TargetFolderPath))
                {
                    var defaultPath = _fileSystemService.GetDefaultOutputPath(InputFolderPath);
                    _fileSystemService.CreateDirectory(defaultPath);
                    Logger.Instance.Info("Default TargetFolderPath: " + defaultPath);
                    TargetFolderPath = defaultPath;
                }

                // The profile values are read with .Value from the summary that profile loading
                // filled in. An empty summary would throw InvalidOperationException here, which
                // lands in the general catch and resets the form.
                var request = new DicomProcessingParams
                {
                    InputFolder = InputFolderPath,
                    OutputFolder = TargetFolderPath,
                    FileName = GcvfFileName,
                    Printer = SelectedPlatform,
                    CoatingMaterial = SelectedMaterial?.Name,
                    CoatingWidthMM = coatingWidth,
                    Profile = new ProfileDetails()
                    {
                        MixingCoating = this.SelectedProfileSummary.MixingCoatingValue.Value,
                        RadioMatrix = this.SelectedProfileSummary.RadioMatrixValue.Value,
                        TissueMatrix = this.SelectedProfileSummary.TissueMatrixValue.Value,
                        ScanPower = this.SelectedProfileSummary.CalibrationKvp.Value,
                    }

                };

                _operationId = Guid.NewGuid().ToString();
                ProcessingState.SetStatus(0, "Starting Digital Anatomy Twin processing...");

                // Progress<T> captures the UI synchronization context when it is created here, so
                // OnProgressReported runs on the UI thread even though StartProcessing runs inside
                // Task.Run.
                IProgress<ProgressReportNotification> progress = new Progress<ProgressReportNotification>(OnProgressReported);
                _taskHelper = new TaskHelper(
                    _operationId,
                    "DICOM_2_PRINT",
                    progressReport => { progress.Report(progressReport); },
                    1);

                // StartProcessing blocks, so it runs on a pool thread to keep the UI responsive.
                var processResult = await Task.Run(() =>
                    _dicomService.StartProcessing(_taskHelper, request, skipValidation));

                // Cancellation is checked only after the service returns. Any result is then
                // discarded through the OperationCanceledException handler, which resets the form.
                if (ProcessingState.IsCancellationRequested)
                {
                    throw new OperationCanceledException();
                }

                // A null result or a null validation result counts as a generic
                // DICOM_TO_PRINT_ERROR.
                var validationStatus = processResult?.ValidationResult?.Status ?? DicomValidationStatus.DICOM_TO_PRINT_ERROR;

                // OK wins first. A warning is considered only when warnings are not being ignored.
                // Every other case becomes an error message looked up from the status.
                if (validationStatus == DicomValidationStatus.DICOM_TO_PRINT_OK)
                {
                    Logger.Instance.Info("Digital Anatomy Twin processing completed successfully.");
                    ProcessingState.CompleteProcessing(ProcessingState.IsCancellationRequested
                        ? "Processing completed before cancellation was applied."
                        : "Processing completed successfully.");
                }
                else if (!_ignoreWarningsForCurrentRun &&
                         TryGetDicomWarningMessage(processResult, out var warningMessage))
                {
                    Logger.Instance.Info("Digital Anatomy Twin processing completed with warnings.");
                    ProcessingState.SetWarning(warningMessage);
                    FormState.ApplyResult(new ValidationResult(ValidationField.None, warningMessage));
                }
                else
                {
                    var errorMessage = GetDicomToPrintErrorMessage(validationStatus);
                    ProcessingState.SetError(errorMessage);
                    FormState.ApplyResult(new ValidationResult(ValidationField.None, errorMessage));
                    Logger.Instance.Info("Digital Anatomy Twin processing completed with errors: " + errorMessage);
                }
            }
            catch (OperationCanceledException ex)
            {
                Logger.Instance.Error($"StartProcessing was canceled: {ex}");
                ResetToDefaultFormState();
            }
            catch (PathTooLongException ex)
            {
                // Handled the same way as any other exception. Only the log context differs.
                HandleProcessingException(ex, "PathTooLongException details:");
            }
            catch (Exception ex)
            {
                HandleProcessingException(ex, "Exception details:");
            }
            finally
            {
                // The id is kept while a stage is still active, for example when validating
                // continues after an early return.
                if (!ProcessingState.IsProcessing && !ProcessingState.IsValidating)
                {
                    _operationId = null;
                }

                RaiseCommandCanExecuteChanged();
                Logger.Instance.Info("Processing completed.");
            }
        }

        private void OnCancelProcessing()
        {
            // Besides the CanCancel check, the user must also confirm in a dialog before anything
            // is cancelled.
            if (!ProcessingState.CanCancel)
            {
                return;
            }

            Logger.Instance.Info("Cancellation requested by user.");

            if (!_confirmationService.ConfirmCancelProcess())
            {
                return;
            }

            // The request is recorded before the TaskHelper is signalled, so progress reports that
            // arrive afterwards show "Cancelling...".
            ProcessingState.RequestCancellation("The model generation was cancelled.");
            CancelProcess();
        }

        private void RaiseCommandCanExecuteChanged()
        {
            // The folder-browsing commands are left out because they have no CanExecute predicate.
            // Only commands that implement IRefreshableCommand are refreshed.
            var allCommands = new ICommand[]
            {
                ProcessFileCommand,
                ContinueAnywayCommand,
                CancelCommand,
                WarningBackCommand,
                ReloadHuProfileCommand,
                BackToFormCommand
            };

            foreach (var cmd in allCommands)
                (cmd as IRefreshableCommand)?.RaiseCanExecuteChanged();
        }

        private void HandleProcessingException(Exception ex, string logContext)
        {
            // The exception text is shown in the status and in a notification, and then the form
            // is reset.
            ProcessingState.SetStatus(null, ex.Message);
            Notifier.Error(ex.Message);
            ResetToDefaultFormState();
            Logger.Instance.Error(logContext, ex);
        }

        private void OnProgressReported(ProgressReportNotification progressReport)
        {
            // While cancelling, the last percentage is kept and only the text changes.
            if (ProcessingState.IsCancellationRequested)
            {
                ProcessingState.SetStatus(ProcessingState.ProgressPercentage, "Cancelling...");
                return;
            }

            // ProgressTranslator turns the report into an absolute percentage. A null report or
            // progress can give no value, and the logs then show "N/A".
            double? progress = ProgressTranslator.ToAbsolutePercentage(progressReport?.Progress);

            Logger.Instance.Info("Progress update received: (" + (progressReport != null ? progressReport.Progress.ToString() : "N/A") + ")");
            Logger.Instance.Info("Progress update displayed: (" + (progress.HasValue ? progress.Value.ToString("0.##") : "N/A") + "%)");

            // Called on each report. The first report moves the state from validating to
            // processing.
            ProcessingState.BeginProcessing();
            ProcessingState.SetStatus(progress, "Processing File...");
        }

        #endregion

        #region helper methods

        private static string GetDicomToPrintErrorMessage(DicomValidationStatus rc)
        {
            // Statuses without an entry in the table fall back to "Processing failed.".
            return ErrorMessages.Startup_DicomStatusMessages.TryGetValue(rc, out var message)
                ? message
                : "Processing failed.";
        }

        private void OnBackFromWarningOrError()
        {
            // Clears the run-specific flags and the id, resets the state manager, and validates
            // again so the form's messages return.
            _ignoreWarningsForCurrentRun = false;
            _operationId = null;
            ProcessingState.Reset();
            RunValidation();
            RaiseCommandCanExecuteChanged();
        }

        private static bool TryGetDicomWarningMessage(DicomProcessingResult processResult, out string warningMessage)
        {
            warningMessage = null;

            if (processResult?.ValidationResult == null)
            {
                return false;
            }

            // A print-area overflow status is checked first and takes priority over the size
            // check.
            if (processResult.ValidationResult.Status == DicomValidationStatus.DICOM_TO_PRINT_TOO_BIG_MODEL)
            {
                warningMessage = "The generated model might exceed the print area of the selected printer.";
                return true;
            }

            // 25769803776 bytes is 24 × 1024³, about 25.8 × 10⁹ bytes. A non-OK status that is not
            // TOO_BIG_MODEL still becomes this size warning when DataSize exceeds the limit.
            if (processResult.ValidationResult.DataSize > 25769803776ul)
            {
                warningMessage = "The generated model might exceed 25 GB. Processing, loading, and sending it to print might take a long time.";
                return true;
            }

            return false;
        }

        private void ResetToDefaultFormState()
        {
            // Used after cancellation and exceptions. It has the same effect as
            // OnBackFromWarningOrError.
            _operationId = null;
            _ignoreWarningsForCurrentRun = false;
            ProcessingState.Reset();
            RunValidation();
            RaiseCommandCanExecuteChanged();
        }

        #endregion
    }
}
