/*
 * Carries a tray, a results path, and X, Y and Z resolutions for a vector support request.
 */
using PJService.Data.Nodes;

namespace PJService.Data.Messages
{
    public class VectorSupportRequest
    {
        public TrayDescription TrayDescription { get; set; }
        public string ResultsPath { get; set; }
        public float ResolutionX { get; set; }
        public float ResolutionY { get; set; }
        public float ResolutionZ { get; set; }
    }
}
