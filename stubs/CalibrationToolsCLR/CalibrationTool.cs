// Stand-in for the native printer calibration engine (CalibrationToolsCLR): checks the inputs a
// Tavor calibration reads and answers with their status; it computes no calibration.
using System;
using System.Drawing;
using System.IO;

namespace CalibrationToolsCLR
{
    public enum StatusEnum
    {
        Success = 0,
        Failure = 1
    }

    public static class CalibrationTool
    {
        /// <summary>
        /// Success when the printer database exists, both scans open as images and the output
        /// folder is there or can be made; Failure otherwise.
        /// </summary>
        public static int CalibrateTavor(string dbPath, string[] materialChannels, ushort numOfSupportChannels, string scannerModel,
            string gridFilePath, string patternPath, string outputDir, bool useML)
        {
            try
            {
                if (!File.Exists(dbPath) || materialChannels == null || materialChannels.Length == 0)
                {
                    return (int)StatusEnum.Failure;
                }
                using (Image.FromFile(gridFilePath))
                using (Image.FromFile(patternPath))
                {
                    Directory.CreateDirectory(outputDir);
                }
                return (int)StatusEnum.Success;
            }
            catch (Exception)
            {
                return (int)StatusEnum.Failure;
            }
        }
    }
}
