/*
 * Pairs a success flag with a ValidationResult built from the engine status and the slice and data
 * sizes.
 */
namespace DicomToPrint.Models
{
    public class DicomProcessingResult
    {
        public bool IsSuccess { get; private set; }
        public ValidationResult ValidationResult { get; private set; }

        public static DicomProcessingResult CreateResult(bool isSuccess, DicomValidationStatus status, ulong numOfSlices, ulong dataSize)
        {
            return new DicomProcessingResult
            {
                IsSuccess = isSuccess,
                ValidationResult = new ValidationResult(status, numOfSlices, dataSize)
            };
        }

        /// <summary>
        /// Failures carry zero slices and zero data size, so only the status tells what went wrong.
        /// </summary>
        public static DicomProcessingResult CreateFailureResult(DicomValidationStatus status)
        {
            return CreateResult(false, status, 0, 0);
        }
    }
}
