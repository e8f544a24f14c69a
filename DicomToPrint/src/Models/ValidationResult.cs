namespace DicomToPrint.Models
{
    /// <summary>
    /// One finding: either a form field with its message, or the DICOM validation of a run with
    /// its status, slice count and data size.
    /// </summary>
    public class ValidationResult
    {
        public ValidationResult(ValidationField field, string message)
        {
            Field = field;
            Message = message;
        }

        public ValidationResult(DicomValidationStatus status, ulong numOfSlices, ulong dataSize)
        {
            Status = status;
            NumOfSlices = numOfSlices;
            DataSize = dataSize;
        }

        public ValidationField Field { get; }
        public string Message { get; }
        public DicomValidationStatus Status { get; }
        public ulong NumOfSlices { get; }
        public ulong DataSize { get; }

        public bool IsValid => string.IsNullOrEmpty(Message) && Status == DicomValidationStatus.DICOM_TO_PRINT_OK;
    }
}
