/*
 * Success is derived from the status alone, and a failure leaves Kvp at 0, so IsSuccess must be
 * checked before Kvp is read.
 */
namespace DicomToPrint.Models
{
    /// <summary>The scan's kVp, or the status that kept it from being read.</summary>
    public class ScanPowerResult
    {
        public bool IsSuccess => Status == DicomValidationStatus.DICOM_TO_PRINT_OK;
        public DicomValidationStatus Status { get; private set; }
        public int Kvp { get; private set; }

        public static ScanPowerResult Ok(int kvp)
        {
            return new ScanPowerResult { Status = DicomValidationStatus.DICOM_TO_PRINT_OK, Kvp = kvp };
        }

        public static ScanPowerResult Failure(DicomValidationStatus status)
        {
            return new ScanPowerResult { Status = status };
        }
    }
}
