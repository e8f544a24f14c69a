/*
 * Builds the Calibration grid's rows from the profiles service and reacts to row events to
 * validate, save, clone, delete and pick defaults. Each row is a CalibrationProfileViewModel made
 * in CreateRow, which subscribes this class to its events and hands it the clone handler; value
 * and description edits flow back into OnRowValueChanged or OnRowDescriptionChanged, which
 * validate and switch the row into edit mode. A new profile lives only in DraftRow until
 * ConfirmDraft stores it. Every successful write to the service ends in LoadProfiles, which throws
 * away all row objects and rebuilds them, so no row reference survives a save. ValidationError is
 * one shared message for whichever row was validated last.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using DicomToPrint.Commands;
using DicomToPrint.Helpers;
using DicomToPrint.Interfaces;
using DicomToPrint.Models.Profiles;
using DicomToPrint.Services;
using DicomToPrint.Services.Profiles;
using Common.LoggerWrapper;

namespace DicomToPrint.ViewModels
{
    /// <summary>
    /// View model for the Calibration section.
    /// </summary>
    public class CalibrationViewModel : ViewModelBase
    {
        private readonly IProfilesService _profilesService;
        private readonly IConfirmationService _confirmationService;
        private CalibrationProfileViewModel _draftRow;
        private bool _isDraftInProgress;
        private string _validationError;

        /// <summary>
        /// Each member is its own bit so several invalid columns can be OR-ed into one value; for
        /// example Tissue and Radio together give 5, and ApplyInvalidFlags tests each bit
        /// separately.
        /// </summary>
        [Flags]
        private enum InvalidFields
        {
            None = 0,
            Tissue = 1,
            Mixing = 2,
            Radio = 4,
            Kvp = 8
        }

        /// <summary>Creates a new CalibrationViewModel.</summary>
        public CalibrationViewModel()
            : this(ProfilesService.Instance)
        {
        }

        /// <summary>Creates a new CalibrationViewModel with an injected profiles service (for testability).</summary>
        public CalibrationViewModel(IProfilesService profilesService)
            : this(profilesService, new ConfirmationService())
        {
        }

        /// <summary>Creates a new CalibrationViewModel with injected services (for testability).</summary>
        public CalibrationViewModel(IProfilesService profilesService, IConfirmationService confirmationService)
        {
            _profilesService = profilesService ?? throw new ArgumentNullException(nameof(profilesService));
            _confirmationService = confirmationService ?? throw new ArgumentNullException(nameof(confirmationService));
            // The collection is created before LoadProfiles runs because LoadProfiles clears and
            // fills it; LoadProfiles calls the service during construction.
            Profiles = new ObservableCollection<CalibrationProfileViewModel>();
            // The command is disabled while a draft exists; the IsDraftInProgress setter raises
            // CanExecuteChanged so the button refreshes when the flag flips.
            AddProfileCommand = new RelayCommand(AddDraftProfile, () => !_isDraftInProgress);
            LoadProfiles();
        }

        /// <summary>The list of profile rows.</summary>
        public ObservableCollection<CalibrationProfileViewModel> Profiles { get; private set; }

        /// <summary>The currently active draft row, or null.</summary>
        public CalibrationProfileViewModel DraftRow
        {
            get { return _draftRow; }
            private set { SetProperty(ref _draftRow, value); }
        }

        /// <summary>Toggling this flips the AddProfile button enabled state.</summary>
        public bool IsDraftInProgress
        {
            get { return _isDraftInProgress; }
            private set
            {
                // CanExecuteChanged is raised only when the value really changes, because
                // SetProperty returns false for an equal value.
                if (SetProperty(ref _isDraftInProgress, value))
                {
                    ((RelayCommand)AddProfileCommand).RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>Validation message shown for the row being edited; null when the input is valid.</summary>
        public string ValidationError
        {
            get { return _validationError; }
            private set { SetProperty(ref _validationError, value); }
        }

        /// <summary>True when there are unsaved row-level changes (a draft in progress or a row in edit mode).</summary>
        public bool HasPendingChanges
        {
            get
            {
                // A draft counts as pending even before any input, so closing right after pressing
                // Add still prompts.
                if (_isDraftInProgress) return true;
                foreach (var row in Profiles)
                {
                    if (row.IsEditing) return true;
                }
                return false;
            }
        }

        /// <summary>Returns true when it is safe to close the calibration tab; prompts the user when there are unsaved changes.</summary>
        public bool ConfirmClose()
        {
            // With nothing pending the tab closes without asking; otherwise the user's answer
            // decides.
            if (!HasPendingChanges) return true;
            return _confirmationService.ConfirmCancelProcess();
        }

        /// <summary>Starts a new draft row.</summary>
        public ICommand AddProfileCommand { get; private set; }

        void LoadProfiles()
        {
            try
            {
                // Rows are rebuilt from scratch, so edit mode, touched flags and highlights of
                // every existing row are dropped.
                Profiles.Clear();
                var entries = _profilesService.GetAll();
                foreach (var entry in entries)
                {
                    Profiles.Add(CreateRow(entry));
                }
                // Grouping compares neighbours in the order GetAll returns, so it must run after
                // all rows are added.
                RecomputeGrouping();
                // Default flags are read again from the service and set without firing
                // DefaultRequested, so loading does not write defaults back to the store.
                RefreshDefaults();
            }
            catch (Exception ex)
            {
                // On failure the error is only logged and Profiles may be left empty or partly
                // filled.
                Logger.Instance.Error("Failed to load profiles for the Calibration panel.", ex);
            }
        }

        void AddDraftProfile()
        {
            if (_isDraftInProgress) return;

            try
            {
                // The zeros are placeholders for the Profile fields; InitializeEmpty below turns
                // them into empty inputs.
                var profile = new Profile
                {
                    Id = GenerateUniqueId(),
                    CtTubeVoltage = 0,
                    TissueMatrix = 0,
                    RadioMatrix = 0,
                    MixingCoating = 0,
                    Description = null
                };

                var entry = new ProfileEntry(profile, ProfileSource.Custom, isReadOnly: false);
                var row = CreateRow(entry);
                // Draft mode wires Confirm and Cancel to the draft handlers and sets IsDraft,
                // which OnRowValueChanged checks to route edits to ValidateDraft.
                row.EnterDraftMode(ConfirmDraft, CancelDraft);
                // Hooks are suppressed here, so clearing the values raises no ValueChanged, and
                // the touched and invalid flags are reset afterwards.
                row.InitializeEmpty();

                DraftRow = row;
                IsDraftInProgress = true;
                // With every input empty and untouched, AllInputsReady is false, so this leaves
                // CanConfirm false and shows no highlight or message.
                ValidateDraft();
            }
            catch (Exception ex)
            {
                Logger.Instance.Error("Unexpected error while adding a custom profile.", ex);
            }
        }

        void ConfirmDraft(CalibrationProfileViewModel draft)
        {
            if (draft == null || !draft.IsDraft) return;
            // CanConfirm is set only by ValidateDraft, so this repeats the validation result even
            // if the command is invoked directly.
            if (!draft.CanConfirm) return;

            try
            {
                var profile = draft.ToProfile();
                var result = _profilesService.CreateCustomProfile(profile);

                if (!result.IsSuccess)
                {
                    // On a service failure the draft stays open with its values so the user can
                    // retry or cancel.
                    Logger.Instance.Error("Failed to add a new custom profile: " + string.Join("; ", result.Messages));
                    return;
                }

                DraftRow = null;
                IsDraftInProgress = false;
                ValidationError = null;
                // The saved profile comes back as a normal row from the service; the draft row
                // object is no longer referenced.
                LoadProfiles();
            }
            catch (Exception ex)
            {
                Logger.Instance.Error("Unexpected error while confirming a custom profile.", ex);
            }
        }

        void CancelDraft(CalibrationProfileViewModel draft)
        {
            // The reference check ignores Cancel from any row that is not the current draft, such
            // as a stale one.
            if (draft == null || !ReferenceEquals(draft, _draftRow)) return;

            try
            {
                // Nothing is sent to the service because a draft is stored only on Confirm.
                DraftRow = null;
                IsDraftInProgress = false;
                ValidationError = null;
            }
            catch (Exception ex)
            {
                Logger.Instance.Error("Unexpected error while cancelling a draft profile.", ex);
            }
        }

        void CloneProfile(CalibrationProfileViewModel source)
        {
            // Cloning is refused while a draft is open, keeping at most one unsaved new row.
            if (source == null || _isDraftInProgress) return;

            try
            {
                string newId = GenerateUniqueId();
                // The copy is made by the service from the stored profile by Id, so unsaved edits
                // on the source row are not part of the clone.
                var result = _profilesService.CloneAsCustom(source.Id, newId);
                if (!result.IsSuccess)
                {
                    Logger.Instance.Error("Failed to clone profile '" + source.Id + "': " + string.Join("; ", result.Messages));
                    return;
                }
                LoadProfiles();
            }
            catch (Exception ex)
            {
                Logger.Instance.Error("Unexpected error while cloning a profile.", ex);
            }
        }

        void DeleteProfile(CalibrationProfileViewModel row)
        {
            // Read-only and draft rows cannot be deleted; a draft has not been stored yet.
            if (row == null || row.IsReadOnly || row.IsDraft) return;

            try
            {
                // The confirmation prompt comes before any service call, so declining leaves the
                // store and the rows untouched.
                if (!_confirmationService.ConfirmDeleteProfile())
                {
                    return;
                }

                var result = _profilesService.DeleteCustomProfile(row.Id);
                if (!result.IsSuccess)
                {
                    Logger.Instance.Error("Failed to delete profile '" + row.Id + "': " + string.Join("; ", result.Messages));
                    return;
                }
                LoadProfiles();
            }
            catch (Exception ex)
            {
                Logger.Instance.Error("Unexpected error while deleting a profile.", ex);
            }
        }

        void OnRowValueChanged(CalibrationProfileViewModel row)
        {
            if (row == null) return;

            if (row.IsDraft)
            {
                // ValidateDraft works on _draftRow, not on the argument; for a draft these are the
                // same object.
                ValidateDraft();
            }
            else
            {
                // Value edits on read-only rows are ignored here, so they never enter edit mode
                // through this path.
                if (row.IsReadOnly) return;
                if (!row.IsEditing)
                {
                    // Only the first edit switches the row into edit mode; later edits just
                    // revalidate.
                    row.EnterEditMode(ConfirmEdit, CancelEdit);
                }
                ValidateEditingRow(row);
            }
        }

        /// <summary>Saves the edited row; read-only rows only save their description.</summary>
        void ConfirmEdit(CalibrationProfileViewModel row)
        {
            if (row == null || !row.IsEditing) return;
            if (!row.CanConfirm) return;

            if (row.IsReadOnly)
            {
                // Read-only rows keep their column values, so only the description is saved for
                // them.
                ConfirmBrisaviaDescriptionEdit(row);
                return;
            }

            try
            {
                // Values are saved through ToProfile, which turns empty inputs into 0; CanConfirm
                // being true means AllValuesPopulated held at the last validation.
                var result = _profilesService.UpdateCustomProfile(row.ToProfile());
                if (!result.IsSuccess)
                {
                    Logger.Instance.Error("Failed to save profile '" + row.Id + "': " + string.Join("; ", result.Messages));
                    return;
                }

                ValidationError = null;
                // The reload replaces this row with a new one whose IsEditing is false, which is
                // how edit mode ends on success.
                LoadProfiles();
            }
            catch (Exception ex)
            {
                Logger.Instance.Error("Unexpected error while saving an edited profile.", ex);
            }
        }

        /// <summary>Persists a Brisavia description override via the service.</summary>
        void ConfirmBrisaviaDescriptionEdit(CalibrationProfileViewModel row)
        {
            try
            {
                var result = _profilesService.SetBrisaviaDescription(row.Id, row.Description);
                if (!result.IsSuccess)
                {
                    Logger.Instance.Error("Failed to save description override for '" + row.Id + "': " + string.Join("; ", result.Messages));
                    return;
                }

                // This row is kept instead of reloaded, so the snapshot is refreshed here; a later
                // Cancel then restores the saved description rather than the old one.
                row.CaptureSnapshot();
                row.IsEditing = false;
                ValidationError = null;
            }
            catch (Exception ex)
            {
                Logger.Instance.Error("Unexpected error while saving a Brisavia description override.", ex);
            }
        }

        void ValidateEditingRow(CalibrationProfileViewModel row)
        {
            if (row == null) return;

            // Until every column has a value or has been typed into, the row stays silent: no
            // highlights, no message and Confirm disabled.
            if (!row.AllInputsReady)
            {
                ApplyInvalidFlags(row, InvalidFields.None);
                row.CanConfirm = false;
                ValidationError = null;
                return;
            }

            var invalidFields = ComputeInvalidFields(row);
            ApplyInvalidFlags(row, invalidFields);

            // Three checks must all pass: every value present, no column flagged by the ordering
            // and range rules, and ProfileValidator accepting the profile.
            bool isValid = row.AllValuesPopulated
                           && invalidFields == InvalidFields.None
                           && ProfileValidator.Validate(row.ToProfile()).IsValid;
            row.CanConfirm = isValid;
            // ValidationError is shared, so validating this row replaces any message left by
            // another row.
            ValidationError = isValid ? null : GetValidationMessage(row, invalidFields);
        }

        /// <summary>Resets the row's value fields back to the snapshot and exits edit mode.</summary>
        void CancelEdit(CalibrationProfileViewModel row)
        {
            if (row == null || !row.IsEditing) return;

            try
            {
                // ResetToSnapshot suppresses the row's hooks, so restoring the description does
                // not raise DescriptionChanged and put the row back into edit mode.
                row.ResetToSnapshot();
                row.IsEditing = false;
                ValidationError = null;
            }
            catch (Exception ex)
            {
                Logger.Instance.Error("Unexpected error while discarding profile edits.", ex);
            }
        }

        void OnRowDescriptionChanged(CalibrationProfileViewModel row)
        {
            // Description edits on a draft do not trigger validation; the draft is validated only
            // on value edits.
            if (row == null || row.IsDraft) return;

            if (!row.IsEditing)
            {
                row.EnterEditMode(ConfirmEdit, CancelEdit);
            }

            if (row.IsReadOnly)
            {
                // A read-only row only saves its description, so any description edit is
                // confirmable without checking values.
                row.CanConfirm = true;
            }
            else
                ValidateEditingRow(row);
        }

        void OnRowDefaultRequested(CalibrationProfileViewModel row)
        {
            if (row == null || row.IsDraft) return;

            // The row's CT tube voltage is passed with its Id, and an empty voltage is sent as 0.
            var result = _profilesService.SetDefaultProfile(row.CtTubeVoltage.GetValueOrDefault(), row.Id);
            if (!result.IsSuccess)
            {
                Logger.Instance.Error("Failed to set default profile '" + row.Id + "': " + string.Join("; ", result.Messages));
            }
            // Flags are refreshed even after a failure, so a refused change is undone in the grid
            // and the previous default shows again.
            RefreshDefaults();
        }

        void ValidateDraft()
        {
            if (_draftRow == null) return;

            // Same silence rule as ValidateEditingRow: a fresh draft shows no errors until every
            // input is filled or touched.
            if (!_draftRow.AllInputsReady)
            {
                ApplyInvalidFlags(_draftRow, InvalidFields.None);
                _draftRow.CanConfirm = false;
                ValidationError = null;
                return;
            }

            var invalidFields = ComputeInvalidFields(_draftRow);
            ApplyInvalidFlags(_draftRow, invalidFields);

            bool isValid = _draftRow.AllValuesPopulated
                           && invalidFields == InvalidFields.None
                           && ProfileValidator.Validate(_draftRow.ToProfile()).IsValid;
            _draftRow.CanConfirm = isValid;
            ValidationError = isValid ? null : GetValidationMessage(_draftRow, invalidFields);
        }

        static InvalidFields ComputeInvalidFields(CalibrationProfileViewModel row)
        {
            var invalidFields = InvalidFields.None;
            // This check repeats the callers' gate, so an unready row yields None whoever calls
            // it.
            if (!row.AllInputsReady)
            {
                return invalidFields;
            }

            var tissueValue = row.TissueMatrix;
            var mixingValue = row.MixingCoating;
            var radioValue = row.RadioMatrix;

            // Empty values on touched inputs (cleared text) highlight the field rather than leaving it silent.
            if (!row.CtTubeVoltage.HasValue) invalidFields |= InvalidFields.Kvp;
            // The kVp limits are inclusive: a value equal to the minimum or the maximum passes.
            if (row.CtTubeVoltage.HasValue && (row.CtTubeVoltage.Value < DicomToPrintConsts.InputsLimits.CtTubeVoltageKvpMinimum || row.CtTubeVoltage.Value > DicomToPrintConsts.InputsLimits.CtTubeVoltageKvpMaximum))
            {
                invalidFields |= InvalidFields.Kvp;
            }

            if (!tissueValue.HasValue) invalidFields |= InvalidFields.Tissue;
            if (!mixingValue.HasValue) invalidFields |= InvalidFields.Mixing;
            if (!radioValue.HasValue) invalidFields |= InvalidFields.Radio;

            // Values must rise strictly from Tissue to Mixing to Radio. For example, Tissue 100,
            // Mixing 50 and Radio 300, all above MaterialValueMinimumExclusive, flag Tissue and
            // Mixing, giving 3, while Radio passes because 300 is greater than 50.
            if (tissueValue.HasValue && (tissueValue.Value <= DicomToPrintConsts.InputsLimits.MaterialValueMinimumExclusive
                || (mixingValue.HasValue && tissueValue.Value >= mixingValue.Value)))
            {
                invalidFields |= InvalidFields.Tissue;
            }

            // Equal neighbours are both flagged: Mixing equal to Radio sets Mixing here and Radio
            // below.
            if (mixingValue.HasValue && ((tissueValue.HasValue && mixingValue.Value <= tissueValue.Value)
                || (radioValue.HasValue && mixingValue.Value >= radioValue.Value)))
            {
                invalidFields |= InvalidFields.Mixing;
            }

            if (radioValue.HasValue && mixingValue.HasValue && radioValue.Value <= mixingValue.Value)
            {
                invalidFields |= InvalidFields.Radio;
            }

            return invalidFields;
        }

        static string GetValidationMessage(CalibrationProfileViewModel row, InvalidFields fields)
        {
            // The kVp range message wins only when a kVp value exists; a cleared kVp, or any
            // material error, gets the material ordering message.
            if ((fields & InvalidFields.Kvp) != 0 && row.CtTubeVoltage.HasValue)
            {
                return "CT Tube Voltage must be between " + DicomToPrintConsts.InputsLimits.CtTubeVoltageKvpMinimum
                    + " and " + DicomToPrintConsts.InputsLimits.CtTubeVoltageKvpMaximum + " kVp.";
            }
            return "Enter the HU value for each of the materials, such that each is larger than the next, in the following order: RadioMatrix (largest), Coating/Mixture, TissueMatrix.\n"
                + "All values must be greater than " + DicomToPrintConsts.InputsLimits.MaterialValueMinimumExclusive + ".";
        }

        static void ApplyInvalidFlags(CalibrationProfileViewModel row, InvalidFields fields)
        {
            // Every flag is written, so a column fixed since the last check has its highlight
            // cleared.
            row.TissueInvalid = (fields & InvalidFields.Tissue) != 0;
            row.MixingInvalid = (fields & InvalidFields.Mixing) != 0;
            row.RadioInvalid = (fields & InvalidFields.Radio) != 0;
            row.KvpInvalid = (fields & InvalidFields.Kvp) != 0;
        }

        void RefreshDefaults()
        {
            var entries = _profilesService.GetAll();
            foreach (var row in Profiles)
            {
                // Draft rows are skipped because they are not in the store.
                if (row.IsDraft) continue;
                // Ids are matched without regard to case; a row with no matching entry is shown as
                // not default.
                var match = entries.FirstOrDefault(e => string.Equals(e.Profile.Id, row.Id, StringComparison.OrdinalIgnoreCase));
                // The silent setter avoids raising DefaultRequested, which would call
                // SetDefaultProfile again from inside this refresh.
                row.SetDefaultSilently(match != null && match.IsDefault);
            }
        }

        CalibrationProfileViewModel CreateRow(ProfileEntry entry)
        {
            // CloneProfile is handed to the row as its clone action, and the four subscriptions
            // below send every row event back into this class.
            var row = new CalibrationProfileViewModel(entry, CloneProfile);
            row.ValueChanged += OnRowValueChanged;
            row.DescriptionChanged += OnRowDescriptionChanged;
            row.DefaultRequested += OnRowDefaultRequested;
            row.DeleteRequested += DeleteProfile;
            return row;
        }

        void RecomputeGrouping()
        {
            for (int i = 0; i < Profiles.Count; i++)
            {
                var row = Profiles[i];
                // Rows are grouped by equal CT tube voltage, with an empty voltage counted as 0.
                // For voltages 80, 80 and 120, the first row gets a line below, the second a line
                // above only, and the third none.
                bool hasAbove = i > 0 && Profiles[i - 1].CtTubeVoltage.GetValueOrDefault() == row.CtTubeVoltage.GetValueOrDefault();
                bool hasBelow = i < Profiles.Count - 1 && Profiles[i + 1].CtTubeVoltage.GetValueOrDefault() == row.CtTubeVoltage.GetValueOrDefault();

                row.HasGroupLineAbove = hasAbove;
                row.HasGroupLineBelow = hasBelow;
            }
        }

        string GenerateUniqueId()
        {
            string id;
            // A new GUID is drawn until the service finds no profile with that Id, so the returned
            // Id is not yet in the store.
            do
            {
                id = Guid.NewGuid().ToString();
            }
            while (_profilesService.GetById(id) != null);
            return id;
        }
    }
}
