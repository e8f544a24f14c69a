using System;

namespace DicomCLR
{
    public class DicomToPrintCLR : IDisposable
    {
        string m_dbPath;
        unsafe DICOMUtility* m_dicomUtility;

        /// <summary>
        /// Clearing the pointer after freeing makes repeated calls do nothing, so Dispose and
        /// finalization can both run without a double free.
        /// </summary>
        unsafe void DeleteDicomUtility() {
            DICOMUtility* ptr = m_dicomUtility;
            if (ptr != null) {
                DICOMUtility* native;
                native = ptr;
                NativeModule.DestructDicomUtility(native);
                // Frees the block with the same byte size, 544, that it was allocated with.
                NativeModule.Delete((void*)native, 544ul);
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
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool A_0)
        {
            // Both branches free only the native helper, so disposing explicitly and from
            // finalization release the same memory.
            if (!A_0)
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
            // The native helper is already freed, so finalization is skipped.
            GC.SuppressFinalize(this);
        }
    }
}
