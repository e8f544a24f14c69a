/*
 * Keeps one named file in a per-user local application data folder, where the product subfolder
 * comes from the ProductName app setting and falls back to "PrinterService". The full path is
 * fixed when the object is built. CreateFile makes the folder when it is missing. OpenFile uses
 * FileMode.Open, so it throws if the file has not been created yet.
 */
using System;
using System.Configuration;
using System.IO;

namespace PrinterDriverFDM.Firmware
{
    /// <summary>
    /// Represents an file that lives in the firmware folder.
    /// </summary>
    public class FirmwareStorage : IFileStorage
    {
        private readonly string filepath;

        /// <summary>
        /// The SpecialFolderOption.Create flag makes the local application data root exist, but not
        /// the product or FDM_firmware subfolders beneath it.
        /// </summary>
        public static string GetStorageFolder()
        {
            var productName = ConfigurationManager.AppSettings["ProductName"] ?? "PrinterService";
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Brisavia", productName, "FDM_firmware");
        }

        public FirmwareStorage(string file)
        {
            filepath = Path.Combine(GetStorageFolder(), file);
        }

        public bool FileExists()
        {
            return File.Exists(filepath);
        }

        public void DeleteFile()
        {
            File.Delete(filepath);
        }

        public Stream CreateFile()
        {
            var folder = GetStorageFolder();
            // File.Create fails when the folder is missing, so the folder is made first.
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            return File.Create(filepath);
        }

        public Stream OpenFile()
        {
            return File.Open(filepath, FileMode.Open);
        }

        public DateTime GetLastWriteTimeUtc()
        {
            return File.GetLastWriteTimeUtc(filepath);
        }
    }
}
