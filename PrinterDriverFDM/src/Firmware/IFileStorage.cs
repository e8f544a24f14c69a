/*
 * Single-file storage that TableContainer uses to read, replace and date its table file.
 */
using System;
using System.IO;

namespace PrinterDriverFDM.Firmware
{
    public interface IFileStorage
    {
        bool FileExists();
        void DeleteFile();
        Stream CreateFile();
        Stream OpenFile();
        DateTime GetLastWriteTimeUtc();
    }
}
