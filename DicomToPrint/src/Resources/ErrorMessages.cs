using System.Collections.Generic;
using DicomToPrint.Models;

namespace DicomToPrint.Resources
{
    /// <summary>User-facing messages, by screen.</summary>
    public static class ErrorMessages
    {
        /// <summary>What the startup screen shows for each failed status of the DICOM engine.</summary>
        public static readonly IReadOnlyDictionary<DicomValidationStatus, string> Startup_DicomStatusMessages =
            new Dictionary<DicomValidationStatus, string>
            {
                { DicomValidationStatus.DICOM_TO_PRINT_NO_INPUT, "No DICOM slices were found in the input folder." },
                { DicomValidationStatus.DICOM_TO_PRINT_BAD_DATA_FORMAT, "The input folder does not hold readable DICOM slices." },
                { DicomValidationStatus.DICOM_TO_PRINT_INCONSISTENT_HEIGHTS, "The DICOM slices do not all have the same thickness." },
                { DicomValidationStatus.DICOM_TO_PRINT_TOO_BIG_MODEL, "The model is too big for the selected printer." },
                { DicomValidationStatus.DICOM_TO_PRINT_READ_FAILURE, "The DICOM files could not be read." },
                { DicomValidationStatus.DICOM_TO_PRINT_WRITE_FAILURE, "The output file could not be written to the target folder." },
                { DicomValidationStatus.DICOM_TO_PRINT_GCVF_FAILURE, "The GCVF file could not be created." },
                { DicomValidationStatus.DICOM_TO_INTERNAL_ERROR, "An internal error occurred while processing the DICOM files." },
                { DicomValidationStatus.DICOM_TO_PRINT_ERROR, "Processing failed." },
                { DicomValidationStatus.DICOM_TO_PRINT_IMPORT_ERROR, "The DICOM files could not be imported." },
                { DicomValidationStatus.DICOM_TO_PRINT_MISSING_TAG, "The DICOM files lack a tag that is needed (such as the kVp)." },
            };
    }
}
