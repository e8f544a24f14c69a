/*
 * Validate gathers every failed rule into one list rather than stopping at the first. The only
 * exception is a null profile, which returns at once with a single message. After that, the id,
 * voltage and material checks run in that order, each adding its own messages. An empty list
 * yields the shared Success result. All bounds come from DicomToPrintConsts.InputsLimits.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using DicomToPrint.Models.Profiles;

namespace DicomToPrint.Helpers
{
    /// <summary>
    /// Stateless validator for <see cref="Profile"/> instances so that
    /// persistence, services and UI all share the same predicates.
    /// </summary>
    public static class ProfileValidator
    {
        /// <summary>
        /// Anchored at both ends, so the whole id must be lower-case ASCII letters, digits or
        /// hyphens: "ct-90" passes, "CT_90" fails.
        /// </summary>
        private static readonly Regex IdPattern = new Regex("^[a-z0-9-]+$", RegexOptions.Compiled);

        /// <summary>
        /// Validates the supplied profile payload.
        /// </summary>
        /// <param name="profile">Profile to validate.</param>
        /// <returns>Validation outcome. Never throws for malformed input.</returns>
        public static ProfileValidationResult Validate(Profile profile)
        {
            var errors = new List<string>();
            if (profile == null)
            {
                errors.Add("Profile must not be null.");
                return new ProfileValidationResult(errors);
            }

            ValidateId(profile.Id, errors);
            ValidateCtTubeVoltage(profile, errors);
            ValidateMaterialOrdering(profile, errors);

            return errors.Count == 0 ? ProfileValidationResult.Success : new ProfileValidationResult(errors);
        }

        private static void ValidateId(string id, List<string> errors)
        {
            if (string.IsNullOrWhiteSpace(id))
            {
                errors.Add("Profile id is required.");
                // Returning here stops a blank id from also producing the length and pattern
                // messages.
                return;
            }

            // The length and pattern checks are independent, so an overlong id with upper-case
            // letters gets two messages.
            if (id.Length > DicomToPrintConsts.InputsLimits.ProfileIdMaxLength)
            {
                errors.Add(string.Format("Profile id must be at most {0} characters.", DicomToPrintConsts.InputsLimits.ProfileIdMaxLength));
            }

            if (!IdPattern.IsMatch(id))
            {
                errors.Add("Profile id may only contain lower-case letters, digits and hyphens.");
            }
        }

        private static void ValidateCtTubeVoltage(Profile profile, List<string> errors)
        {
            // Both bounds are inclusive: a voltage equal to the minimum or maximum passes.
            if (profile.CtTubeVoltage < DicomToPrintConsts.InputsLimits.CtTubeVoltageKvpMinimum
                || profile.CtTubeVoltage > DicomToPrintConsts.InputsLimits.CtTubeVoltageKvpMaximum)
            {
                errors.Add(string.Format(
                    "CT Tube Voltage must be between {0} and {1} kVp.",
                    DicomToPrintConsts.InputsLimits.CtTubeVoltageKvpMinimum,
                    DicomToPrintConsts.InputsLimits.CtTubeVoltageKvpMaximum));
            }
        }

        private static void ValidateMaterialOrdering(Profile profile, List<string> errors)
        {
            // Structural ordering checks only.
            if (!(profile.TissueMatrix > DicomToPrintConsts.InputsLimits.MaterialValueMinimumExclusive))
            {
                errors.Add(string.Format(
                    "TissueMatrix must be greater than {0} HU.",
                    DicomToPrintConsts.InputsLimits.MaterialValueMinimumExclusive));
            }

            // The three values must rise strictly: TissueMatrix < MixingCoating < RadioMatrix.
            // Equal values fail. For example, 100, 100, 200 adds only the Mixing/Coating message,
            // while 100, 300, 200 adds only the RadioMatrix message.
            if (!(profile.MixingCoating > profile.TissueMatrix))
            {
                errors.Add("Mixing/Coating must be greater than TissueMatrix (HU).");
            }

            if (!(profile.RadioMatrix > profile.MixingCoating))
            {
                errors.Add("RadioMatrix must be greater than Mixing/Coating (HU).");
            }
        }
    }
}
