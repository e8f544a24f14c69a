/*
 * Pairs an installer file path with its version; both properties have private setters and are
 * assigned only in the constructor.
 */
using System;

namespace JobManager.SlicerWrapper.Spoolers
{
        public class InstallerInfo
        {
            public string FilePath { get; private set; }
            public Version Version { get; private set; }
        
            public InstallerInfo(string filePath, Version version)
            {
                this.FilePath = filePath;
                this.Version = version;
            }
        }
}
