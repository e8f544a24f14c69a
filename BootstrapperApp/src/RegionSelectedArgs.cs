using System;

namespace BootstrapperApp
{
    /// <summary>
    /// Carries the licence text that belongs to the region the user picked.
    /// </summary>
    public class RegionSelectedArgs : EventArgs
    {
        public readonly string eulaText;

        public RegionSelectedArgs(string eulaText)
        {
            this.eulaText = eulaText;
        }
    }
}
