using System;
using System.Windows.Input;
using DicomToPrint.Commands;
using DicomToPrint.Models.Profiles;

namespace DicomToPrint.ViewModels
{
    /// <summary>
    /// ViewModel for a single editable or read-only row in the Calibration section.
    /// </summary>
    public class CalibrationProfileViewModel : ViewModelBase
    {
        /// <summary>
        /// Nullable so an empty text box can be held apart from a typed zero; the Touched flags
        /// below are kept separately so a cleared field still counts as entered.
        /// </summary>
        private int? _ctTubeVoltage;
        private int? _tissueMatrix;
        private int? _radioMatrix;
        private int? _mixingCoating;
        private string _description;
        private bool _hasGroupLineAbove;
        private bool _hasGroupLineBelow;
        private bool _isDraft;
        private bool _tissueInvalid;
        private bool _radioInvalid;
        private bool _mixingInvalid;
        private bool _kvpInvalid;
        private bool _isTouched;
        private bool _kvpTouched;
        private bool _tissueTouched;
        private bool _radioTouched;
        private bool _mixingTouched;
        private bool _isDefault;
        private bool _canConfirm;
        /// <summary>
        /// While true, Description and IsDefault raise no events and the column setters skip
        /// ValueChanged, so programmatic resets and seeding never start edit mode or a default
        /// change.
        /// </summary>
        private bool _suppressHooks;

        // Draft and edit mode state
        private bool _isEditing;
        /// <summary>
        /// Taken from ToProfile, so a column that was null at capture time comes back as 0 on
        /// ResetToSnapshot, not as null.
        /// </summary>
        private Profile _snapshot;
        private Action<CalibrationProfileViewModel> _confirmAction;
        private Action<CalibrationProfileViewModel> _cancelAction;

        /// <summary>
        /// Creates a new ViewModel from the given profile entry.
        /// </summary>
        public CalibrationProfileViewModel(ProfileEntry entry, Action<CalibrationProfileViewModel> cloneAction)
        {
            if (entry == null) throw new ArgumentNullException(nameof(entry));

            var profile = entry.Profile;
            Id = profile.Id;
            _ctTubeVoltage = profile.CtTubeVoltage;
            _tissueMatrix = profile.TissueMatrix;
            _radioMatrix = profile.RadioMatrix;
            _mixingCoating = profile.MixingCoating;
            _description = profile.Description;
            IsReadOnly = entry.IsReadOnly;
            _isDefault = entry.IsDefault;

            // Clone and Delete run whatever the row is in; Confirm and Cancel call through fields
            // set later by EnterDraftMode or EnterEditMode and do nothing until one of them has
            // run.
            CloneCommand = new RelayCommand(() => { cloneAction?.Invoke(this); });
            // The enabled state reads the backing field, so it only updates when CanConfirm raises
            // CanExecuteChanged.
            ConfirmCommand = new RelayCommand(() => { _confirmAction?.Invoke(this); }, () => _canConfirm);
            CancelCommand = new RelayCommand(() => { _cancelAction?.Invoke(this); });
            DeleteCommand = new RelayCommand(() => { DeleteRequested?.Invoke(this); });

            // Captures the values as loaded, so a Cancel before any other capture returns the row
            // to its loaded state.
            CaptureSnapshot();
        }

        /// <summary>Raised when CT/Tissue/Radio/Mixing is edited (not on metadata or default flips).</summary>
        public event Action<CalibrationProfileViewModel> ValueChanged;

        /// <summary>Raised when this row has been flagged as default by the user.</summary>
        public event Action<CalibrationProfileViewModel> DefaultRequested;

        /// <summary>Raised when the user clicks the delete button on this row.</summary>
        public event Action<CalibrationProfileViewModel> DeleteRequested;

        /// <summary>Raised when the user edits the description field on this row. The parent uses this to enter edit mode.</summary>
        public event Action<CalibrationProfileViewModel> DescriptionChanged;

        /// <summary>Puts the row into draft mode with the given Confirm/Cancel handlers.</summary>
        public void EnterDraftMode(Action<CalibrationProfileViewModel> confirmAction, Action<CalibrationProfileViewModel> cancelAction)
        {
            // Set before IsDraft flips so any handler reacting to IsDraft already sees the draft's
            // Confirm and Cancel handlers.
            _confirmAction = confirmAction;
            _cancelAction = cancelAction;
            IsDraft = true;
        }

        /// <summary>Switches the row into edit mode (Confirm/Cancel buttons become visible). Called by the orchestrator, not by column-value mutations.</summary>
        public void EnterEditMode(Action<CalibrationProfileViewModel> confirmAction, Action<CalibrationProfileViewModel> cancelAction)
        {
            _confirmAction = confirmAction;
            _cancelAction = cancelAction;
            IsEditing = true;
        }

        public bool IsEditing
        {
            get { return _isEditing; }
            set { SetProperty(ref _isEditing, value); }
        }

        /// <summary>Captures the current column values. Cancel restores from this snapshot.</summary>
        public void CaptureSnapshot()
        {
            // ToProfile turns null columns into 0, so the snapshot holds no empty state.
            _snapshot = ToProfile();
        }

        /// <summary>Restores column values, description, and validation flags to the last snapshot.</summary>
        public void ResetToSnapshot()
        {
            // The constructor always captures one, so this guard matters only if a caller clears
            // it.
            if (_snapshot == null) return;
            SuppressHooks(() =>
            {
                CtTubeVoltage = _snapshot.CtTubeVoltage;
                TissueMatrix = _snapshot.TissueMatrix;
                RadioMatrix = _snapshot.RadioMatrix;
                MixingCoating = _snapshot.MixingCoating;
                Description = _snapshot.Description;
                // Runs last because each column setter above marks its field touched; clearing
                // afterwards leaves the restored row untouched and unhighlighted.
                ResetValidationState();
            });
        }

        private void SuppressHooks(Action action)
        {
            // Not reentrant: a nested call would clear the flag when it finishes, before the outer
            // action is done.
            _suppressHooks = true;
            try
            {
                action();
            }
            finally
            {
                // Reset in finally so an exception in the action cannot leave events switched off
                // for good.
                _suppressHooks = false;
            }
        }

        /// <summary>True while the row is an unsaved draft (awaiting Confirm/Cancel).</summary>
        public bool IsDraft
        {
            get { return _isDraft; }
            set { SetProperty(ref _isDraft, value); }
        }

        /// <summary>Profile identifier.</summary>
        public string Id { get; private set; }

        /// <summary>True when the row maps to an immutable vendor profile.</summary>
        public bool IsReadOnly { get; private set; }

        /// <summary>CT Tube Voltage column (null while editing a draft).</summary>
        public int? CtTubeVoltage
        {
            get { return _ctTubeVoltage; }
            set
            {
                // Touched and ValueChanged follow only a real change; assigning the same value
                // again marks nothing.
                if (SetProperty(ref _ctTubeVoltage, value))
                {
                    // Set even under SuppressHooks; callers that suppress rely on
                    // ResetValidationState to clear it after.
                    KvpTouched = true;
                    RaiseValueChanged();
                }
            }
        }

        /// <summary>Tissue Matrix column (null while editing a draft).</summary>
        public int? TissueMatrix
        {
            get { return _tissueMatrix; }
            set
            {
                if (SetProperty(ref _tissueMatrix, value))
                {
                    TissueTouched = true;
                    RaiseValueChanged();
                }
            }
        }

        /// <summary>Radio Matrix column (null while editing a draft).</summary>
        public int? RadioMatrix
        {
            get { return _radioMatrix; }
            set
            {
                if (SetProperty(ref _radioMatrix, value))
                {
                    RadioTouched = true;
                    RaiseValueChanged();
                }
            }
        }

        /// <summary>Mixing Coating column (null while editing a draft).</summary>
        public int? MixingCoating
        {
            get { return _mixingCoating; }
            set
            {
                if (SetProperty(ref _mixingCoating, value))
                {
                    MixingTouched = true;
                    RaiseValueChanged();
                }
            }
        }

        /// <summary>True once the user has typed into the CT Tube Voltage field, even if the value fails validation.</summary>
        public bool KvpTouched
        {
            get { return _kvpTouched; }
            set { SetProperty(ref _kvpTouched, value); }
        }

        /// <summary>True once the user has typed into the Tissue Matrix field, even if the value fails validation.</summary>
        public bool TissueTouched
        {
            get { return _tissueTouched; }
            set { SetProperty(ref _tissueTouched, value); }
        }

        /// <summary>True once the user has typed into the Radio Matrix field, even if the value fails validation.</summary>
        public bool RadioTouched
        {
            get { return _radioTouched; }
            set { SetProperty(ref _radioTouched, value); }
        }

        /// <summary>True once the user has typed into the Mixing Coating field, even if the value fails validation.</summary>
        public bool MixingTouched
        {
            get { return _mixingTouched; }
            set { SetProperty(ref _mixingTouched, value); }
        }

        /// <summary>True when every column currently holds a value.</summary>
        public bool AllValuesPopulated
        {
            get
            {
                // Stricter than AllInputsReady: a field that was touched and then cleared is ready
                // but not populated, so Confirm stays off.
                return _ctTubeVoltage.HasValue
                    && _tissueMatrix.HasValue
                    && _radioMatrix.HasValue
                    && _mixingCoating.HasValue;
            }
        }

        /// <summary>
        /// True when every column either has text or was typed into (even if invalid).
        /// This is the gate for surfacing validation error highlights, so brand-new empty
        /// rows stay silent until the user commits to filling them in.
        /// </summary>
        public bool AllInputsReady
        {
            get
            {
                // Example: a new draft with all four null and untouched is not ready; after typing
                // in all four and clearing one, it is ready and the cleared one is flagged.
                return (_kvpTouched || _ctTubeVoltage.HasValue)
                       && (_tissueTouched || _tissueMatrix.HasValue)
                       && (_radioTouched || _radioMatrix.HasValue)
                       && (_mixingTouched || _mixingCoating.HasValue);
            }
        }

        /// <summary>Free-text description column.</summary>
        public string Description
        {
            get { return _description; }
            set
            {
                // Only user edits reach the parent; a description restored under SuppressHooks
                // does not reopen edit mode.
                if (SetProperty(ref _description, value) && !_suppressHooks)
                {
                    DescriptionChanged?.Invoke(this);
                }
            }
        }

        /// <summary>Highlights the Tissue Matrix column when its numeric input is invalid. Cleared when valid.</summary>
        public bool TissueInvalid
        {
            get { return _tissueInvalid; }
            set { SetProperty(ref _tissueInvalid, value); }
        }

        /// <summary>Highlights the CT Tube Voltage column when its numeric input is invalid. Cleared when valid.</summary>
        public bool KvpInvalid
        {
            get { return _kvpInvalid; }
            set { SetProperty(ref _kvpInvalid, value); }
        }

        /// <summary>Highlights the Radio Matrix column when its numeric input is invalid. Cleared when valid.</summary>
        public bool RadioInvalid
        {
            get { return _radioInvalid; }
            set { SetProperty(ref _radioInvalid, value); }
        }

        /// <summary>Highlights the Mixing Coating column when its numeric input is invalid. Cleared when valid.</summary>
        public bool MixingInvalid
        {
            get { return _mixingInvalid; }
            set { SetProperty(ref _mixingInvalid, value); }
        }

        /// <summary>True once the user has entered any value in the new/edited row.</summary>
        public bool IsTouched
        {
            get { return _isTouched; }
            set { SetProperty(ref _isTouched, value); }
        }

        /// <summary>True for the default profile; setting it raises DefaultRequested.</summary>
        public bool IsDefault
        {
            get { return _isDefault; }
            set
            {
                // Raised only when the flag turns on; turning it off is left to the orchestrator
                // through SetDefaultSilently.
                if (SetProperty(ref _isDefault, value) && value && !_suppressHooks)
                {
                    DefaultRequested?.Invoke(this);
                }
            }
        }

        /// <summary>True when the Confirm button should be enabled (all inputs valid).</summary>
        public bool CanConfirm
        {
            get { return _canConfirm; }
            set
            {
                // Confirm's can-execute reads the field, so the command must be told on every
                // change or the button keeps its old state.
                if (SetProperty(ref _canConfirm, value))
                {
                    ((RelayCommand)ConfirmCommand).RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>True when this row should render a top divider line between it and the previous row.</summary>
        public bool HasGroupLineAbove
        {
            get { return _hasGroupLineAbove; }
            set { SetProperty(ref _hasGroupLineAbove, value); }
        }

        /// <summary>True when this row should render a bottom divider line between it and the next row.</summary>
        public bool HasGroupLineBelow
        {
            get { return _hasGroupLineBelow; }
            set { SetProperty(ref _hasGroupLineBelow, value); }
        }

        /// <summary>Triggers the clone flow which creates an editable copy of this row.</summary>
        public ICommand CloneCommand { get; private set; }

        /// <summary>Confirm button — saves the draft or edited row.</summary>
        public ICommand ConfirmCommand { get; private set; }

        /// <summary>Cancel button — discards the draft or edits without saving.</summary>
        public ICommand CancelCommand { get; private set; }

        /// <summary>Deletes this profile from the store (custom profiles only).</summary>
        public ICommand DeleteCommand { get; private set; }

        /// <summary>Clears all input values without raising change events, for fresh draft seeding.</summary>
        public void InitializeEmpty()
        {
            // Under suppression the setters still mark fields touched, so ResetValidationState
            // must run last to leave the draft blank and silent.
            SuppressHooks(() =>
            {
                CtTubeVoltage = null;
                TissueMatrix = null;
                RadioMatrix = null;
                MixingCoating = null;
                ResetValidationState();
            });
        }

        private void RaiseValueChanged()
        {
            // Set before the suppression check, so IsTouched turns on even during restores;
            // ResetValidationState clears it afterwards.
            IsTouched = true;
            if (_suppressHooks) return;
            ValueChanged?.Invoke(this);
        }

        /// <summary>Internal helper used when the orchestrator needs to set the default flag without firing DefaultRequested.</summary>
        public void SetDefaultSilently(bool value)
        {
            SuppressHooks(() => IsDefault = value);
        }

        private void ResetValidationState()
        {
            // Clearing every Touched flag makes AllInputsReady false again for empty fields, so
            // highlights stay hidden until the user types.
            IsTouched = false;
            KvpTouched = false;
            TissueTouched = false;
            RadioTouched = false;
            MixingTouched = false;
            KvpInvalid = false;
            TissueInvalid = false;
            RadioInvalid = false;
            MixingInvalid = false;
        }

        /// <summary>Converts this row into a domain Profile.</summary>
        public Profile ToProfile()
        {
            // Null columns become 0 here; callers wanting to tell empty from zero must check
            // AllValuesPopulated first.
            return new Profile
            {
                Id = Id,
                CtTubeVoltage = CtTubeVoltage.GetValueOrDefault(),
                TissueMatrix = TissueMatrix.GetValueOrDefault(),
                RadioMatrix = RadioMatrix.GetValueOrDefault(),
                MixingCoating = MixingCoating.GetValueOrDefault(),
                Description = Description
            };
        }
    }
}
