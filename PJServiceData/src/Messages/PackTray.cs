/*
 * Describes a pack request that starts with empty pack and snapshot URLs, print mode 0, and an
 * estimation flag left null.
 */
using System;

namespace PJService.Data.Messages
{
    public class PackTray
    {
        public PackTray()
        {
            PackUrl = String.Empty;
            TraySnapshotUrl = String.Empty;
            PrintMode = 0;
        }
        public Nullable<bool> DoEstimation;
        public string PackUrl { get; set; }
        public string TraySnapshotUrl { get; set; }
        public int PrintMode { get; set; }
    }
}
