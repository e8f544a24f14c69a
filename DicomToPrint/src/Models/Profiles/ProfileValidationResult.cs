/*
 * Holds profile validation errors; the result is valid exactly when the list is empty.
 */
using System.Collections.Generic;

namespace DicomToPrint.Models.Profiles
{
    public class ProfileValidationResult
    {
        public static readonly ProfileValidationResult Success = new ProfileValidationResult(new List<string>());

        /// <summary>
        /// Keeps the given list itself, not a copy, so errors added to it later still change Errors
        /// and IsValid.
        /// </summary>
        public ProfileValidationResult(List<string> errors)
        {
            Errors = errors;
        }

        public IReadOnlyList<string> Errors { get; }
        public bool IsValid => Errors.Count == 0;
    }
}
