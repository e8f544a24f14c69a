/*
 * Pairs the native status code with the scan power GetScanPower read.
 */
using System;
using System.Security.Cryptography;

namespace DicomCLR
{
    public class DicomReadPowerResult
    {
        public int status;
        public Int16 scanPower;
    }
}
