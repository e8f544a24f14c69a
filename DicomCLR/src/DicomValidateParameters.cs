/*
 * Bundles scan settings and input folder that Validate hands unchanged to native validation.
 */
using System;
using System.Security.Cryptography;

namespace DicomCLR
{
    public class DicomValidateParameters
    {
        public Int16 scanPower;
        public Int16 tissueMatrix;
        public Int16 radioMatrix;
        public Int16 coating;
        public string inputFolder;
    }
}
