/*
 * Wraps one native DICOM utility object for managed callers. The constructor builds it from the
 * database path and print settings. Each public method passes the stored pointer and the unpacked
 * parameter fields to a NativeModule call, then repackages the status and outputs into a result
 * object. The pointer is the only shared state. Dispose and the finalizer both route to
 * DeleteDicomUtility, which destroys and frees the object once and then clears the field.
 */
using System;
using Common.Shared;

namespace DicomCLR
{
    public class DicomToPrintCLR : IDisposable
    {
        string m_dbPath;
        unsafe DICOMUtility* m_dicomUtility;

        public unsafe DicomToPrintCLR(string dbPath, uint platformId, uint printModeId, double coatingMM, string coatingMaterial)
        {
            m_dbPath = dbPath;
            // The 544 here must match the size given to NativeModule.Delete; the field is assigned
            // only after construction returns, so a throw there leaves it null.
            DICOMUtility* native = (DICOMUtility*)NativeModule.New(544ul);
            NativeModule.ConstructDicomUtility(native, dbPath, platformId, printModeId, coatingMM, coatingMaterial);
            m_dicomUtility = native;
        }

        /// <summary>
        /// Runs only when Dispose was never called, because Dispose suppresses finalization.
        /// </summary>
        ~DicomToPrintCLR()
        {
            Dispose(false);
        }

        public unsafe DicomReadPowerResult GetScanPower(string inputFolder)
        {
            // The native call writes through this local's address, and the value is then copied
            // into the result beside the status.
            short scanPower;
            int status = NativeModule.ReadScanPower(m_dicomUtility, inputFolder, &scanPower);
            return new DicomReadPowerResult { status = status, scanPower = scanPower };
        }

        public unsafe DicomValidationResult Validate(DicomValidateParameters parameters)
        {
            ulong numOfSlices;
            uint dataSize;
            int status = NativeModule.Validate(m_dicomUtility, parameters.scanPower, parameters.tissueMatrix,
                parameters.radioMatrix, parameters.coating, parameters.inputFolder, &numOfSlices, &dataSize);
            return new DicomValidationResult { status = status, numOfSlices = numOfSlices, dataSize = dataSize };
        }

        /// <summary>
        /// The engine reports each step's share of the progress through the helper and polls it for
        /// a cancel between steps.
        /// </summary>
        public unsafe int CreateGCVF(TaskHelper taskHelper, DicomCreateGCFVParameters parameters)
        {
            // Both lambdas capture taskHelper, and every progress value is forwarded with a fixed
            // first argument of 0.
            return NativeModule.CreateGCVF(m_dicomUtility, parameters.outputFolder, parameters.fileName,
                progress => taskHelper.ReportFloatProgressHandler(0, progress), () => taskHelper.IsCanceledHandler());
        }

        unsafe void DeleteDicomUtility() {
            DICOMUtility* ptr = m_dicomUtility;
            if (ptr != null) {
                NativeModule.DestructDicomUtility(ptr);
                NativeModule.Delete(ptr, 544ul);
                // Clearing the field makes a repeated Dispose or a later finalizer skip the
                // destroy and free.
                m_dicomUtility = null;
            }
        }

        void DestroyInstance() {
            DeleteDicomUtility();
        }

        void FinalizeInstance() {
            DeleteDicomUtility();
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (!disposing)
            {
                DeleteDicomUtility();
            }
            else
            {
                DeleteDicomUtility();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
