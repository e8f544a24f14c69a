// Stand-in for the assembly-map viewer (the renderer that shows a packed tray), which is not in the repo.
using System;
using System.IO;
using System.IO.Compression;

namespace AssemblyMapViewer
{
    /// <summary>
    /// Loads the tray file it is given and writes what it holds on the console: the entries of a
    /// zipped tray, or the size of any other tray file. Nothing is rendered.
    /// </summary>
    public class AssemblyMapView
    {
        private readonly string printerConnectionUId;
        private readonly string dataFolder;

        public AssemblyMapView(string printerConnectionUId, string dataFolder)
        {
            this.printerConnectionUId = printerConnectionUId;
            this.dataFolder = dataFolder;
        }

        /// <summary>
        /// False when the tray file is missing or can't be read.
        /// </summary>
        public bool Show(string trayFilePath)
        {
            if (string.IsNullOrEmpty(trayFilePath) || !File.Exists(trayFilePath))
            {
                Console.WriteLine("Assembly map: no tray file at '{0}'", trayFilePath);
                return false;
            }

            try
            {
                byte[] tray = File.ReadAllBytes(trayFilePath);
                Console.WriteLine("Assembly map of machine '{0}' (data folder '{1}'): tray {2}, {3} bytes",
                    printerConnectionUId, dataFolder, Path.GetFileName(trayFilePath), tray.Length);

                if (tray.Length > 3 && tray[0] == 'P' && tray[1] == 'K' && tray[2] == 3 && tray[3] == 4)
                {
                    using (var archive = new ZipArchive(new MemoryStream(tray), ZipArchiveMode.Read))
                    {
                        foreach (ZipArchiveEntry entry in archive.Entries)
                        {
                            Console.WriteLine("  {0}, {1} bytes", entry.FullName, entry.Length);
                        }
                    }
                }

                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is InvalidDataException)
            {
                Console.WriteLine("Assembly map: can't read tray '{0}': {1}", trayFilePath, e.Message);
                return false;
            }
        }
    }
}
