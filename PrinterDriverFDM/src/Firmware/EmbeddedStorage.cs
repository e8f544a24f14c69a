using System;
using System.IO;

namespace PrinterDriverFDM.Firmware
{
    /// <summary>
    /// Implements read-only access to a resource in this assembly's manifest.
    /// </summary>
    public class EmbeddedStorage : IFileStorage
    {
        public Stream CreateFile()
        {
            throw new NotSupportedException();
        }

        public void DeleteFile()
        {
            throw new NotSupportedException();
        }

        public bool FileExists()
        {
            return true; // We're statically configured so the resource is always there.
        }

        public DateTime GetLastWriteTimeUtc()
        {
            return DateTime.MinValue; // This is effectively in the distant past so we'll ask for an update.
        }

        public Stream OpenFile()
        {
            return GetType().Assembly.GetManifestResourceStream("PrinterDriverFDM.Firmware.FDM_BackupFirmwareTable.xml");
        }
    }
}
