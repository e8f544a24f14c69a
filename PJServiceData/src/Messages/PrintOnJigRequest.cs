using PJService.Data.Nodes;

namespace PJService.Data.Messages
{
    /// <summary>
    /// request for print on jig
    /// </summary>
    public class PrintOnJigRequest
    {
        /// <summary>
        /// the tray to print on jig
        /// </summary>
        public TrayDescription TrayDescription { get; set; }

        /// <summary>
        /// the path in which the output will be written.
        /// </summary>
        public string OutputPath { get; set; } 

        /// <summary>
        /// height
        /// </summary>
        public double Height { get; set; }

        /// <summary>
        /// width
        /// </summary>
        public double Width { get; set; }
    }
    
    /// <summary>
    /// resulted data of print on jig
    /// </summary>
    public class PrintOnJigResult
    {
        /// <summary>
        /// status code
        /// </summary>
        public int Status { get; set; }

        /// <summary>
        /// a mapping of each tray element path to its
        /// resulted print-on-jig image
        /// </summary>
        public System.Collections.Generic.IReadOnlyDictionary<string, string> PathPerItem { get; set; }
    }

    /// <summary>
    /// Print on Jig Stitching Data
    /// </summary>
    public class LabelStitchingData
    {
        /// <summary>
        /// the tray to measure its dimensions
        /// </summary>
        public TrayDescription TrayDescription { get; set; }

        /// <summary>
        /// the path in which the output image will be saved at
        /// </summary>
        public string OutputPath { get; set; }
    }
}
