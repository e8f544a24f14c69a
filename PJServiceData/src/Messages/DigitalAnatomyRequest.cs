/*
 * Carries a tray, a session id and a string-to-string assignment map, with X, Y and Z resolutions,
 * an unsigned slice range, a slice output path and a model depth. Nothing is initialized, so
 * Assignments starts null.
 */
using PJService.Data.Nodes;
using System.Collections.Generic;

namespace PJService.Data.Messages
{
    public class DigitalAnatomyRequest
    {
        public TrayDescription TrayDescription { get; set; }

        public int SessionId { get; set; }
        public Dictionary<string, string> Assignments { get; set; }
        public float ResolutionX { get; set; }
        public float ResolutionY { get; set; }
        public float ResolutionZ { get; set; }
        public uint FromSlice { get; set; }
        public uint ToSlice { get; set; }
        public string SlicesOutputPath { get; set; }
        public float ModelDepth { get; set; }

    }
}
