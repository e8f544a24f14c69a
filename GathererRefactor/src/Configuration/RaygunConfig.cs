/*
 * Older error-tracking switch, on by default, still exposed on IConfig beside ErrorTrackerConfig.
 */
using System;

namespace GathererRefactor.Configuration
{
    [Obsolete("This is replaced by ErrorTrackerConfig")]
    public class RaygunConfig
    {
        public bool Enabled { get; set; } = true;
    }
}
