/*
 * Carries a tray, a slice output path, X, Y and Z resolutions, an unsigned from/to slice range and
 * a flag to crop the background.
 */
using PJService.Data.Nodes;

namespace PJService.Data.Messages
{
    public class SlicePreviewRequest
    {
        public TrayDescription TrayDescription { get; set; }
        public string SlicesOutputPath { get; set; }
        public float ResolutionX { get; set; }
        public float ResolutionY { get; set; }
        public float ResolutionZ { get; set; }
        public uint FromSlice { get; set; }
        public uint ToSlice { get; set; }
        public bool CropBackground { get; set; }
    }
}
