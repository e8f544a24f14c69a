/*
 * Checks all the startup form's inputs in one pass, collecting every problem instead of stopping
 * at the first, each tagged with its field so several fields can be marked at once. An empty list
 * means the form may be submitted. Folder checks hit the file system, so the same inputs can give
 * different results later.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using DicomToPrint.Models;

namespace DicomToPrint.Helpers
{
    /// <summary>Checks the startup form's fields; every finding is one result, in field order.</summary>
    public static class FormValidator
    {
        public static IReadOnlyList<ValidationResult> ValidateAll(
            PrinterPlatform platform,
            string inputFolder,
            string targetFolder,
            string gcvfFileName,
            string coatingThicknessText,
            MaterialProfile material)
        {
            var results = new List<ValidationResult>();

            if (string.IsNullOrWhiteSpace(inputFolder))
                results.Add(new ValidationResult(ValidationField.InputFolder, "Select the input DICOM folder."));
            else if (!Directory.Exists(inputFolder))
                results.Add(new ValidationResult(ValidationField.InputFolder, "The input folder does not exist."));

            // An empty target folder is allowed: processing then writes to the default subfolder.
            if (!string.IsNullOrWhiteSpace(targetFolder) && !Directory.Exists(targetFolder))
                results.Add(new ValidationResult(ValidationField.TargetFolder, "The target folder does not exist."));

            // Whitespace-only names count as empty; a name such as "scan:1" is rejected because
            // ':' is an invalid file-name character on Windows.
            if (string.IsNullOrWhiteSpace(gcvfFileName))
                results.Add(new ValidationResult(ValidationField.GcvfFileName, "Enter a name for the output file."));
            else if (gcvfFileName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                results.Add(new ValidationResult(ValidationField.GcvfFileName, "The output file name contains characters that are not allowed."));

            decimal minimum = DicomToPrintConsts.InputsLimits.CoatingThicknessMinimum;
            decimal maximum = DicomToPrintConsts.InputsLimits.CoatingThicknessMaximum;
            // Parsed in the user's culture, so "0,5" is accepted where the comma is the decimal
            // separator; both bounds are inclusive, and unparsable text gets the same message as
            // an out-of-range value.
            if (!decimal.TryParse(coatingThicknessText, NumberStyles.Number, CultureInfo.CurrentCulture, out decimal coating)
                || coating < minimum || coating > maximum)
            {
                results.Add(new ValidationResult(ValidationField.CoatingThickness,
                    "The coating thickness must be between " + DicomToPrintConsts.InputsLimits.GetStringValue(minimum)
                    + " and " + DicomToPrintConsts.InputsLimits.GetStringValue(maximum) + " mm."));
            }

            // A material that does not list the chosen printer is treated like no material, e.g.
            // after the printer selection changes.
            if (material == null || !material.SupportedPlatforms.Contains(platform))
                results.Add(new ValidationResult(ValidationField.Material, "Select a material for the printer."));

            return results;
        }
    }
}
