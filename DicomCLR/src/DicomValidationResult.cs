/*
 * Carries Validate's native status plus slice count and data size outputs.
 */
using System;
using System.Security.Cryptography;

namespace DicomCLR
{
    public class DicomValidationResult
    {
        public int status;
        public UInt64 numOfSlices;
        public UInt32 dataSize;
    }
}
