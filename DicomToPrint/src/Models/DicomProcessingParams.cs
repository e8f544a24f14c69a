/*
 * Gathers one run's inputs: printer, input and output folders, file name, coating material and
 * width in millimetres, and calibration values.
 */
namespace DicomToPrint.Models
{
    public class DicomProcessingParams
    {
        public PrinterPlatform Printer { get; set; }
        public string InputFolder { get; set; }
        public string OutputFolder { get; set; }
        public string FileName { get; set; }
        public string CoatingMaterial { get; set; }
        public double CoatingWidthMM { get; set; }
        public ProfileDetails Profile { get; set; }
    }
}
