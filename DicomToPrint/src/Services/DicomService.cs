/*
 * Uses the DicomToPrintCLR manager to read scan power from a DICOM folder and to validate a folder
 * and create a GCVF print package. Each public call first maps the printer platform to a platform
 * id and a print-mode id through GetPrinterProperties, and fails with BAD_DATA_FORMAT when either
 * map lacks the printer. It then opens a new manager for the database path fixed at construction
 * and disposes of it before returning. Integer statuses from the manager are cast to
 * DicomValidationStatus and returned inside result objects rather than thrown.
 */
using Common.LoggerWrapper;
using Common.Shared;
using DicomCLR;
using DicomToPrint.Interfaces;
using DicomToPrint.Models;

using System;
using System.IO;

namespace DicomToPrint.Services
{
    public class DicomService : IDicomService
    {
        /// <summary>
        /// Full path to the database file: the folder given to the constructor joined with the
        /// helper's default database name, passed to every manager instance.
        /// </summary>
        private readonly string _dbPath;

        public DicomService(string dbPath)
        {
            // Empty and whitespace-only folders are rejected as well as null, all with
            // ArgumentNullException.
            if (string.IsNullOrWhiteSpace(dbPath))
            {
                throw new ArgumentNullException(nameof(dbPath));
            }
            _dbPath = Path.Combine(dbPath, new DatabasesPathHelper().DefaultDatabaseName);
            Logger.Instance.Info($"Initialized DicomService with database path: {_dbPath}");
        }

        /// <summary>
        /// Returns Failure with BAD_DATA_FORMAT for an unmapped printer, Failure with the manager's
        /// status for any non-OK read, and Ok with the scan power otherwise.
        /// </summary>
        public ScanPowerResult GetScanPower(string inputFolder, PrinterPlatform printer, double coatingMM, string coatingMaterial)
        {
            var props = GetPrinterProperties(printer);
            if (props == null)
            {
                return ScanPowerResult.Failure(DicomValidationStatus.DICOM_TO_PRINT_BAD_DATA_FORMAT);
            }

            // The manager is created for each call with the coating width and material and is
            // disposed of by the using block, so no manager state carries over between calls.
            using (var dicomManager = new DicomToPrintCLR(_dbPath, props.Value.PlatformId, props.Value.PrintModeId, coatingMM, coatingMaterial))
            {
                var readPowerResult = dicomManager.GetScanPower(inputFolder);
                var readPowerStatus = (DicomValidationStatus)readPowerResult.status;

                if (readPowerStatus != DicomValidationStatus.DICOM_TO_PRINT_OK)
                {
                    // Logs at Error level before returning, so the failure is recorded even if the
                    // caller ignores the result.
                    Logger.Instance.Error($"DICOM ReadPower failed with status: {readPowerStatus}");
                    return ScanPowerResult.Failure(readPowerStatus);
                }

                Logger.Instance.Info($"DICOM ReadPower succeeded. Scan power: {readPowerResult.scanPower}");
                return ScanPowerResult.Ok(readPowerResult.scanPower);
            }
        }

        #region StartProcessing

        /// <summary>
        /// Runs validation and then GCVF creation on one manager. Null arguments throw, and an
        /// unmapped printer returns a failure result without creating a manager. With
        /// skipValidation false, any non-OK validation status other than MISSING_TAG stops the job;
        /// with skipValidation true, no validation status stops it.
        /// </summary>
        public DicomProcessingResult StartProcessing(
            TaskHelper taskHelper,
            DicomProcessingParams dicomParams,
            bool skipValidation = false)
        {
            if (taskHelper == null) throw new ArgumentNullException(nameof(taskHelper));
            if (dicomParams == null) throw new ArgumentNullException(nameof(dicomParams));

            var props = GetPrinterProperties(dicomParams.Printer);
            if (props == null)
            {
                return DicomProcessingResult.CreateFailureResult(DicomValidationStatus.DICOM_TO_PRINT_BAD_DATA_FORMAT);
            }

            Logger.Instance.Info($"Starting DICOM processing for printer: {dicomParams.Printer}," +
                                        $"printerId: {props.Value.PlatformId}," +
                                        $"printModeId: {props.Value.PrintModeId}," +
                                        $"fileName: {dicomParams.FileName}, inputFolder: {dicomParams.InputFolder}, outputFolder: {dicomParams.OutputFolder}, coatingMaterial: {dicomParams.CoatingMaterial}, " +
                                        $"coatingWidthMM: {dicomParams.CoatingWidthMM}.\n" +
                                        $"profile: {dicomParams.Profile}");

            // The profile fields are narrowed to Int16 for the validate parameters;
            // Convert.ToInt16 throws OverflowException for values outside -32768..32767, before
            // Validate is ever called.
            using (var dicomManager = new DicomToPrintCLR(_dbPath, props.Value.PlatformId, props.Value.PrintModeId, dicomParams.CoatingWidthMM, dicomParams.CoatingMaterial))
            {
                // Validation
                var validateParams = new DicomValidateParameters
                {
                    inputFolder = dicomParams.InputFolder,
                    scanPower = Convert.ToInt16(dicomParams.Profile.ScanPower),
                    tissueMatrix = Convert.ToInt16(dicomParams.Profile.TissueMatrix),
                    radioMatrix = Convert.ToInt16(dicomParams.Profile.RadioMatrix),
                    coating = Convert.ToInt16(dicomParams.Profile.MixingCoating)
                };
                var validationResult = dicomManager.Validate(validateParams);
                // The integer status is cast to the enum; a value with no named member still casts
                // without error and is then treated as non-OK.
                var validationStatus = (DicomValidationStatus)validationResult.status;

                // The DIAN print path owns only profile/import validation and
                // package creation.  The transition dialog has already explained
                // that all cached DICOM geometry will be discarded, so a remembered
                // cache error must not surface as a second, contradictory failure.
                // Production dialog imports pass true here; other callers retain
                // the legacy guard by omitting or passing false.
                bool ignoreImportFailureHistory = skipValidation;
                if (ignoreImportFailureHistory && validationStatus == DicomValidationStatus.DICOM_TO_PRINT_IMPORT_ERROR)
                {
                    Logger.Instance.Info(
                        "Ignoring stale DICOM cache import-error state for DIAN print conversion: "
                        + $"numOfSlices={validationResult.numOfSlices}, dataSize={validationResult.dataSize}");
                    validationStatus = DicomValidationStatus.DICOM_TO_PRINT_OK;
                }

                // The material coating setup import returns DioErroCode_TagMissing ("-107") when the
                // coating CT-scan series has no DICOM tag that can identify it.  Unlike DPM, DIAN
                // coatings can be supplied as raw STL contours by AddCoating, so this status is
                // acceptable on the print path.  Any other non-OK status remains fatal.
                if (!skipValidation && validationStatus == DicomValidationStatus.DICOM_TO_PRINT_MISSING_TAG)
                {
                    Logger.Instance.Warn(
                        "Coating tag validation returned DioErroCode_TagMissing (-107); "
                        + "continuing because the DIAN STL coating path does not use DICOM coatings.");
                    validationStatus = DicomValidationStatus.DICOM_TO_PRINT_OK;
                }

                // Example: with skipValidation false and status IMPORT_ERROR, a failed result
                // carrying that status and the validation's slice count and data size is returned,
                // and no GCVF is created.
                if (!skipValidation && validationStatus != DicomValidationStatus.DICOM_TO_PRINT_OK)
                {
                    Logger.Instance.Error($"DICOM validation failed with status: {validationStatus}");
                    return DicomProcessingResult.CreateResult(
                        false, 
                        validationStatus,
                        validationResult.numOfSlices, 
                        validationResult.dataSize);
                }

                Logger.Instance.Info($"DICOM validation succeeded. Number of slices: {validationResult.numOfSlices}, data size: {validationResult.dataSize} bytes. Starting print job...");

                // Start the print job
                var createFileParams = new DicomCreateGCFVParameters
                {
                    fileName = dicomParams.FileName,
                    outputFolder = dicomParams.OutputFolder
                };
                // CreateGCVF receives the file name and output folder along with taskHelper and
                // returns an integer status.
                int printResultValue = dicomManager.CreateGCVF(taskHelper, createFileParams);
                var printResult = (DicomValidationStatus)printResultValue;

                Logger.Instance.Info($"GCVF creation completed with status: {printResult}");
                // Success is true only for DICOM_TO_PRINT_OK; the slice count and data size come
                // from validation even when creation fails.
                return DicomProcessingResult.CreateResult(
                    printResult == DicomValidationStatus.DICOM_TO_PRINT_OK,
                    printResult,
                    validationResult.numOfSlices,
                    validationResult.dataSize);
            }
        }
        #endregion StartProcessing

        #region GetPrinterProperties

        // getPrinterProperties: Tiny private helper to avoid code duplication; it's a clean way to keep the main methods readable.
        private struct PrinterProperties
        {
            public uint PlatformId { get; }
            public uint PrintModeId { get; }

            public PrinterProperties(uint platformId, uint printModeId)
            {
                PlatformId = platformId;
                PrintModeId = printModeId;
            }
        }

        /// <summary>
        /// Both maps must contain the printer. The || short-circuits, so the print-mode map is
        /// queried only after the platform lookup succeeds. Returning a nullable struct lets
        /// callers test for null instead of catching an exception.
        /// </summary>
        private PrinterProperties? GetPrinterProperties(PrinterPlatform printer)
        {
            if (
                !DicomToPrintConsts.PrinterPlatformMap.TryGetValue(printer, out uint platformId) ||
                !DicomToPrintConsts.PrintModesMap.TryGetValue(printer, out uint printModeId))
            {
                Logger.Instance.Error($"Invalid printer specified: {printer}");
                return null;
            }

            return new PrinterProperties(platformId, printModeId);
        }
        #endregion GetPrinterProperties
    }
}
