/*
 * Pairs a tray description with an output path; both start null.
 */
using Common.Data;
using PJService.Data.Nodes;

namespace PJService.Data.Messages
{
    public class ITrayRepairData
    {
        public TrayDescription trayDescription { get; set; }
        public string outputPath { get; set; }
    }
}
