/*
 * Holds one processing run's stage, progress, status and cancel text, along with form validity and
 * whether a profile is loaded, and derives from them the flags and labels that drive the buttons,
 * progress bar and form locking. The stage changes only through the public Begin, Set, Request,
 * Complete and Reset methods. Each of these except SetStatus ends by calling
 * NotifyAllDerivedProperties so that every computed property is re-read. BeginValidation and
 * BeginProcessingDirectly clear the cancel and progress state, but BeginProcessing does not, so it
 * depends on a BeginValidation call before it to start from cleared values.
 */
namespace DicomToPrint.ViewModels
{
    /// <summary>
    /// Owns progress / cancellation / form-validity display state and the derived
    /// button-visibility and text properties that depend on it.
    /// </summary>
    public class ProcessingStateManager : ViewModelBase
    {
        private ProcessingStage _stage;
        private bool _isCancellationRequested;

        /// <summary>
        /// Null means the progress is unknown: while Processing this makes IsProgressIndeterminate
        /// true, ProgressPercentageValue reports 0 and ProgressText is empty.
        /// </summary>
        private double? _progressPercentage;
        private string _statusMessage;
        private string _cancelMessage;

        private bool _isFormValid;
        private bool _isProfileLoaded;

        public ProcessingStage Stage
        {
            get => _stage;
            private set
            {
                // The stage flags below are raised only when the stage actually changes;
                // HasProcessingSuccess and the other derived properties are raised by
                // NotifyAllDerivedProperties in the methods that set Stage.
                if (SetProperty(ref _stage, value))
                {
                    OnPropertyChanged(nameof(IsProcessing));
                    OnPropertyChanged(nameof(IsValidating));
                    OnPropertyChanged(nameof(HasProcessingError));
                    OnPropertyChanged(nameof(HasProcessingWarning));
                }
            }
        }

        /// <summary>
        /// These five flags are mutually exclusive because each compares the single _stage value.
        /// </summary>
        public bool IsProcessing => _stage == ProcessingStage.Processing;
        public bool IsValidating => _stage == ProcessingStage.Validating;
        public bool HasProcessingError => _stage == ProcessingStage.Error;
        public bool HasProcessingWarning => _stage == ProcessingStage.Warning;
        public bool HasProcessingSuccess => _stage == ProcessingStage.Success;

        public bool IsCancellationRequested
        {
            get => _isCancellationRequested;
            private set => SetProperty(ref _isCancellationRequested, value);
        }

        public double? ProgressPercentage
        {
            get => _progressPercentage;
            private set => SetProperty(ref _progressPercentage, value);
        }

        public string StatusMessage
        {
            get => _statusMessage;
            private set => SetProperty(ref _statusMessage, value);
        }

        public string CancelMessage
        {
            get => _cancelMessage;
            private set => SetProperty(ref _cancelMessage, value);
        }

        public bool IsFormValid
        {
            get => _isFormValid;
            set
            {
                if (SetProperty(ref _isFormValid, value))
                {
                    OnPropertyChanged(nameof(CanProcess));
                }
            }
        }

        public bool IsProfileLoaded
        {
            get => _isProfileLoaded;
            set
            {
                if (SetProperty(ref _isProfileLoaded, value))
                {
                    OnPropertyChanged(nameof(IsProfileBarVisible));
                    OnPropertyChanged(nameof(CanProcess));
                    OnPropertyChanged(nameof(ProcessButtonText));
                    OnPropertyChanged(nameof(IsReloadProfileButtonVisible));
                    OnPropertyChanged(nameof(IsFormEditable));
                }
            }
        }

        public bool IsBusy => IsValidating || IsProcessing;

        /// <summary>
        /// Success and Error allow the button regardless of form validity, since it then acts as
        /// Next or Back. Otherwise it needs the form valid and no validation or processing running.
        /// Idle with an invalid form gives false; Warning with a valid form gives true.
        /// </summary>
        public bool CanProcess => HasProcessingSuccess || HasProcessingError || (!IsBusy && IsFormValid);

        public bool IsProfileBarVisible => IsProfileLoaded;

        /// <summary>
        /// Visible only when a profile is loaded AND there is no in-flight or
        /// completed processing state. Reload is a pre-processing affordance.
        /// </summary>
        public bool IsReloadProfileButtonVisible => IsProfileLoaded && _stage == ProcessingStage.Idle;

        /// <summary>
        /// After RequestCancellation the stage stays Processing but the flag is set, so cancel
        /// cannot be requested twice.
        /// </summary>
        public bool CanCancel => IsProcessing && !IsCancellationRequested;

        /// <summary>
        /// Form inputs are locked while processing is running so users can't change
        /// settings mid-flight.
        /// </summary>
        public bool IsFormInputEnabled => _stage == ProcessingStage.Idle;

        /// <summary>
        /// Keeps form inputs read-only after a profile is loaded until the profile
        /// is cleared again.
        /// </summary>
        public bool IsFormEditable => _stage == ProcessingStage.Idle && !IsProfileLoaded;

        public string ProcessButtonText
        {
            get
            {
                // The order of checks matters: completed states win over busy states, and only
                // Idle or Warning fall through to the profile-based label.
                if (HasProcessingSuccess) return "Next";
                if (HasProcessingError) return "Back";
                if (IsValidating) return "Validating...";
                if (IsProcessing) return "Cancel";
                return IsProfileLoaded ? "Process File" : "Load HU Profile";
            }
        }

        public bool IsProcessButtonSpinnerVisible => IsValidating;
        public bool IsProgressIndeterminate => IsProcessing && !ProgressPercentage.HasValue;

        /// <summary>
        /// Traced per stage, this is false for Processing and Warning and true for Idle,
        /// Validating, Error and Success; in Warning the Continue Anyway button takes its place.
        /// </summary>
        public bool IsMainProcessButtonVisible => HasProcessingError || !((IsProcessing || HasProcessingWarning) && !HasProcessingSuccess);
        public bool IsContinueAnywayButtonVisible => HasProcessingWarning;
        public bool IsProgressVisible => IsProcessing || HasProcessingSuccess;
        /// <summary>
        /// Because the stages are exclusive, this reduces to IsProcessing, and it stays true after
        /// a cancel request even though CanCancel turns false.
        /// </summary>
        public bool IsMainCancelButtonVisible => IsProcessing && !IsValidating && !HasProcessingError && !HasProcessingWarning;

        public double ProgressPercentageValue => ProgressPercentage ?? 0;

        /// <summary>
        /// Shows at most one decimal place: 37.56 becomes "37.6%" and 50 becomes "50%".
        /// </summary>
        public string ProgressText => ProgressPercentage.HasValue
            ? ProgressPercentage.Value.ToString("0.#") + "%"
            : string.Empty;

        public bool IsCancelMessageVisible => !string.IsNullOrWhiteSpace(CancelMessage);

        /// <summary>
        /// Resets cancellation, cancel text, progress and status so that a new run does not show
        /// leftovers from the previous one.
        /// </summary>
        public void BeginValidation()
        {
            IsCancellationRequested = false;
            CancelMessage = null;
            Stage = ProcessingStage.Validating;
            ProgressPercentage = null;
            StatusMessage = null;
            NotifyAllDerivedProperties();
        }

        public void BeginProcessing()
        {
            // Changes only the stage, keeping whatever progress, status and cancel values
            // BeginValidation left.
            Stage = ProcessingStage.Processing;
            NotifyAllDerivedProperties();
        }

        /// <summary>
        /// Enters the Processing stage without first running validation.
        /// </summary>
        public void BeginProcessingDirectly()
        {
            IsCancellationRequested = false;
            CancelMessage = null;
            Stage = ProcessingStage.Processing;
            ProgressPercentage = null;
            StatusMessage = null;
            NotifyAllDerivedProperties();
        }

        /// <summary>
        /// Leaves the stage unchanged, so only the progress-dependent properties need to be raised
        /// here.
        /// </summary>
        public void SetStatus(double? percentage, string message)
        {
            ProgressPercentage = percentage;
            StatusMessage = message;
            OnPropertyChanged(nameof(ProgressPercentageValue));
            OnPropertyChanged(nameof(ProgressText));
            OnPropertyChanged(nameof(IsProgressIndeterminate));
        }

        public void SetError(string message)
        {
            // Outside Processing and Success the progress bar is hidden, and progress is cleared
            // so a later run starts from an unknown value.
            Stage = ProcessingStage.Error;
            ProgressPercentage = null;
            StatusMessage = message;
            NotifyAllDerivedProperties();
        }

        public void SetWarning(string message)
        {
            // Warning hides the main process and cancel buttons and shows Continue Anyway instead.
            Stage = ProcessingStage.Warning;
            ProgressPercentage = null;
            StatusMessage = message;
            NotifyAllDerivedProperties();
        }

        public void RequestCancellation(string message)
        {
            // The stage is set back to Processing so the progress display stays up while
            // cancellation completes, and the non-empty CancelMessage makes IsCancelMessageVisible
            // true.
            IsCancellationRequested = true;
            CancelMessage = message;
            StatusMessage = "Cancelling...";
            Stage = ProcessingStage.Processing;
            NotifyAllDerivedProperties();
        }

        public void CompleteProcessing(string message)
        {
            // Set to 100 before the stage moves to Success, so ProgressText reads "100%" when the
            // bindings refresh.
            ProgressPercentage = 100;
            StatusMessage = message;
            IsCancellationRequested = false;
            Stage = ProcessingStage.Success;
            NotifyAllDerivedProperties();
        }

        /// <summary>
        /// Returning to Idle unlocks the form inputs and, if a profile is loaded, shows the reload
        /// button again.
        /// </summary>
        public void Reset()
        {
            IsCancellationRequested = false;
            ProgressPercentage = null;
            StatusMessage = null;
            CancelMessage = null;
            Stage = ProcessingStage.Idle;
            NotifyAllDerivedProperties();
        }

        /// <summary>
        /// Unconditionally notifies derived computed properties that may have changed
        /// after a heterogeneous mix of property updates. Cheap and keeps XAML bindings current.
        /// </summary>
        private void NotifyAllDerivedProperties()
        {
            // Raised unconditionally because one call may touch several backing fields whose
            // combined effect is hard to track per property.
            OnPropertyChanged(nameof(IsBusy));
            OnPropertyChanged(nameof(CanProcess));
            OnPropertyChanged(nameof(CanCancel));
            OnPropertyChanged(nameof(IsFormInputEnabled));
            OnPropertyChanged(nameof(IsFormEditable));
            OnPropertyChanged(nameof(ProcessButtonText));
            OnPropertyChanged(nameof(IsProcessButtonSpinnerVisible));
            OnPropertyChanged(nameof(IsProgressIndeterminate));
            OnPropertyChanged(nameof(IsContinueAnywayButtonVisible));
            OnPropertyChanged(nameof(IsMainCancelButtonVisible));
            OnPropertyChanged(nameof(IsMainProcessButtonVisible));
            OnPropertyChanged(nameof(IsProgressVisible));
            OnPropertyChanged(nameof(ProgressPercentageValue));
            OnPropertyChanged(nameof(ProgressText));
            OnPropertyChanged(nameof(IsCancelMessageVisible));
            OnPropertyChanged(nameof(HasProcessingSuccess));
            OnPropertyChanged(nameof(IsProfileBarVisible));
            OnPropertyChanged(nameof(IsReloadProfileButtonVisible));
        }
    }
}
