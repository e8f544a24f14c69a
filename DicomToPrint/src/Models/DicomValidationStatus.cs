/*
 * Outcome codes for conversion. Members before the last take implicit values 0 to 10 in
 * declaration order, so reordering them changes their numbers.
 */
namespace DicomToPrint.Models
{
    public enum DicomValidationStatus
    {
        DICOM_TO_PRINT_OK,
        DICOM_TO_PRINT_NO_INPUT,
        DICOM_TO_PRINT_BAD_DATA_FORMAT,
        DICOM_TO_PRINT_INCONSISTENT_HEIGHTS,
        DICOM_TO_PRINT_TOO_BIG_MODEL,
        DICOM_TO_PRINT_READ_FAILURE,
        DICOM_TO_PRINT_WRITE_FAILURE,
        DICOM_TO_PRINT_GCVF_FAILURE,
        DICOM_TO_INTERNAL_ERROR,
        DICOM_TO_PRINT_ERROR,
        DICOM_TO_PRINT_IMPORT_ERROR,
        // The engine's DioErroCode_TagMissing.
        DICOM_TO_PRINT_MISSING_TAG = -107,
    }
}
