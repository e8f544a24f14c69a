/*
 * Holds the output folder and file name CreateGCVF passes natively.
 */
using System.Security.Cryptography;

namespace DicomCLR
{
    public class DicomCreateGCFVParameters
    {
        public string outputFolder;
        public string fileName;
    }
}
