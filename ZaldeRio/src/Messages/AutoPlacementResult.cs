/*
 * Carries placed tray items and an int validity code that starts at ErrorPlace (1), while OkPlace
 * (0) marks success.
 */
using System.Collections.Generic;
using TrayData;

namespace ZaldeRio.Messages
{
    public class AutoPlacementResult
    {
        public IList<TrayItem> TrayItems { get; set; } = new List<TrayItem>();

        public int IsTrayValid { get; set; } = (int)PlacementRc.ErrorPlace;

        public enum PlacementRc
        {
            OkPlace = 0,
            ErrorPlace = 1
        }
    }
}
