using PJService.Data.Nodes;

namespace PJService.Data.Messages
{
    /// <summary>
    /// The request to the PrintOnObject method.
    /// </summary>
    public class PrintOnObjectRequest
    {
        /// <summary>
        /// The tray that needs to be marked.
        /// </summary>
        public TrayDescription TrayDescription { get; set; }
        
        /// <summary>
        /// The file path where all of the files should be written at.
        /// </summary>
        public string OutputPath { get; set; }
        
        /// <summary>
        /// Horizontal offset from cartridge center. (millimeters).
        /// [-15,15].
        /// </summary>
        public double Dx { get; set; }

        /// <summary>
        /// Vertical offset from cartridge center. (millimeters).
        /// [-20,20].
        /// </summary>
        public double Dy { get; set; }

        /// <summary>
        /// surface's height (at the top) from the cartridge bottom. (millimeters).
        /// [10,210].
        /// </summary>
        public double Dh{ get; set; }

        /// <summary>
        /// The in radiance direction between the Nozzle and the Lcoation. (millimeters).
        /// [5,80]
        /// </summary>
        public double Dr { get; set; }

        /// <summary>
        /// The type of PrintOnObject.
        /// Card/Sphere
        /// </summary>
        public PrintOnObjectType Type { get; set; }
    }

    /// <summary>
    /// The result of the PrintOnObject method.
    /// </summary>
    public class PrintOnObjectResult
    {
        /// <summary>
        /// The status of the print on object.
        /// </summary>
        public int Status { get; set; }

        /// <summary>
        /// tray item Id -> model file path.
        /// </summary>
        public System.Collections.Generic.IReadOnlyDictionary<string, string> PathPerItem { get; set; }
    }
}
