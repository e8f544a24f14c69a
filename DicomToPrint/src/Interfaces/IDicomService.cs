/*
 * Declares two operations: StartProcessing, which runs a conversion from a TaskHelper and
 * parameters, and GetScanPower, which queries a folder for a printer and coating.
 */
using DicomToPrint.Models;

namespace DicomToPrint.Interfaces
{
    /// <summary>
    /// Screen-facing boundary for the DICOM-to-print processor.
    /// </summary>
    public interface IDicomService
    {
        DicomProcessingResult StartProcessing(Common.Shared.TaskHelper taskHelper, DicomProcessingParams dicomParams, bool skipValidation = false);

        ScanPowerResult GetScanPower(string inputFolder, PrinterPlatform printer, double coatingMM, string coatingMaterial);
    }
}
