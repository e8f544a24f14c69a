using DicomToPrint.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DicomToPrint.ViewModels
{
    /// <summary>
    /// Owns all validation-related display state for the main form: per-field invalid
    /// flags (drive red borders), per-field touched flags (gate when red borders appear),
    /// the field message (errors + warnings), and overall form validity. Encapsulates
    /// the translation of a ValidationResult into this state.
    /// </summary>
    public class FormValidationState : ViewModelBase
    {
        /// <summary>
        /// Each invalid flag is recomputed on every apply, so a field stays flagged only while the
        /// latest result or result list names it.
        /// </summary>
        private bool _isInputFolderInvalid;
        private bool _isTargetFolderInvalid;
        private bool _isGcvfFileNameInvalid;
        private bool _isCoatingThicknessInvalid;

        private bool _isInputFolderTouched;
        private bool _isTargetFolderTouched;
        private bool _isGcvfFileNameTouched;
        private bool _isCoatingThicknessTouched;

        private string _validationMessage;
        private bool _isFormValid;

        public bool IsInputFolderInvalid { get => _isInputFolderInvalid; private set => SetProperty(ref _isInputFolderInvalid, value); }
        public bool IsTargetFolderInvalid { get => _isTargetFolderInvalid; private set => SetProperty(ref _isTargetFolderInvalid, value); }
        public bool IsGcvfFileNameInvalid { get => _isGcvfFileNameInvalid; private set => SetProperty(ref _isGcvfFileNameInvalid, value); }
        public bool IsCoatingThicknessInvalid { get => _isCoatingThicknessInvalid; private set => SetProperty(ref _isCoatingThicknessInvalid, value); }

        /// <summary>
        /// True once a field has been blurred or had a validation attempt that targeted it.
        /// Gates when the red invalid border is shown so users don't see red on first load.
        /// </summary>
        public bool IsInputFolderTouched { get => _isInputFolderTouched; set => SetProperty(ref _isInputFolderTouched, value); }
        public bool IsTargetFolderTouched { get => _isTargetFolderTouched; set => SetProperty(ref _isTargetFolderTouched, value); }
        public bool IsGcvfFileNameTouched { get => _isGcvfFileNameTouched; set => SetProperty(ref _isGcvfFileNameTouched, value); }
        public bool IsCoatingThicknessTouched { get => _isCoatingThicknessTouched; set => SetProperty(ref _isCoatingThicknessTouched, value); }

        /// <summary>
        /// Single message displayed in the field's validation message area.
        /// </summary>
        public string ValidationMessage { get => _validationMessage; private set => SetProperty(ref _validationMessage, value); }

        public bool IsFormValid { get => _isFormValid; private set => SetProperty(ref _isFormValid, value); }

        /// <summary>
        /// Translates a single ValidationResult into flag updates. Errors set IsFormValid to false.
        /// </summary>
        public void ApplyResult(ValidationResult result)
        {
            // The message is taken as is, so a result without a message clears the message area.
            ValidationMessage = result.Message;
            IsFormValid = result.IsValid;
            // Only the one field named by the result is flagged and every other flag is cleared; a
            // result with no field clears all four.
            IsInputFolderInvalid = result.Field == ValidationField.InputFolder;
            IsTargetFolderInvalid = result.Field == ValidationField.TargetFolder;
            IsGcvfFileNameInvalid = result.Field == ValidationField.GcvfFileName;
            IsCoatingThicknessInvalid = result.Field == ValidationField.CoatingThickness;

            // Reveal red borders once the user has validated against this field.
            IsInputFolderTouched = IsInputFolderTouched || IsInputFolderInvalid;
            IsTargetFolderTouched = IsTargetFolderTouched || IsTargetFolderInvalid;
            IsGcvfFileNameTouched = IsGcvfFileNameTouched || IsGcvfFileNameInvalid;
            IsCoatingThicknessTouched = IsCoatingThicknessTouched || IsCoatingThicknessInvalid;
        }

        /// <summary>
        /// Clears the field message region without changing any flags or form validity.
        /// </summary>
        public void ClearMessage()
        {
            ValidationMessage = null;
        }

        /// <summary>
        /// Aggregates a collection of validation results into display properties.
        /// IsFormValid is true only when the collection contains no errors.
        /// </summary>
        public void ApplyResults(System.Collections.Generic.IReadOnlyList<ValidationResult> results)
        {
            // A null list is treated as empty, which means a valid form with no message and no
            // flagged fields.
            var list = results ?? new System.Collections.Generic.List<ValidationResult>();
            // Validity fails only when an error is present, so a list holding only warnings keeps
            // the form valid.
            IsFormValid = !list.Any(r => !r.IsValid);
            // Only the first message is shown; for example, with errors on the input folder and
            // the coating thickness, only the input folder message appears while both fields are
            // flagged.
            ValidationMessage = list.Select(r => r.Message).FirstOrDefault();
            // Several results may name the same field; Any collapses duplicates into one flag.
            IsInputFolderInvalid = list.Any(r => r.Field == ValidationField.InputFolder);
            IsTargetFolderInvalid = list.Any(r => r.Field == ValidationField.TargetFolder);
            IsGcvfFileNameInvalid = list.Any(r => r.Field == ValidationField.GcvfFileName);
            IsCoatingThicknessInvalid = list.Any(r => r.Field == ValidationField.CoatingThickness);

            // Same one-way latch as in ApplyResult: a field is marked touched once it is flagged
            // and stays touched.
            IsInputFolderTouched = IsInputFolderTouched || IsInputFolderInvalid;
            IsTargetFolderTouched = IsTargetFolderTouched || IsTargetFolderInvalid;
            IsGcvfFileNameTouched = IsGcvfFileNameTouched || IsGcvfFileNameInvalid;
            IsCoatingThicknessTouched = IsCoatingThicknessTouched || IsCoatingThicknessInvalid;
        }
    }
}
