/*
 * Holds a platform version as System.Version, so versions compare by their numeric components.
 */
using System;

namespace Gatherer
{
    public class PrintVersionConfig
    {
        public Version PlatformVersion { get; set; }
    }
}
