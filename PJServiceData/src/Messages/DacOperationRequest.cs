/*
 * Carries a tray, a session id, JSON input and output paths and translated JSON, along with X, Y
 * and Z resolutions, an unsigned from/to slice range, a slice output path and a model depth.
 */
using PJService.Data.Nodes;

namespace PJService.Data.Messages
{
    public class DacOperationRequest
    {
        public TrayDescription TrayDescription { get; set; }

        public int SessionId { get; set; }
        public string DacInputJSON { get; set; }
        public string JsonOutputPath { get; set; }
        public string TranslatedJson { get; set; }
        public float ResolutionX { get; set; }
        public float ResolutionY { get; set; }
        public float ResolutionZ { get; set; }
        public uint FromSlice { get; set; }
        public uint ToSlice { get; set; }
        public string SlicesOutputPath { get; set; }
        public float ModelDepth { get; set; }
    }
}
