/*
 * Builds tray archives for the tests and hands them to the job manager's connectivity contract.
 * Create writes a zip whose estimation file sets how many slices the simulated print has, and
 * whose metadata carries the machine id and API version the server checks. Upload streams any file
 * with an uppercase hex MD5 of its bytes and returns the upload result with its file token. AddJob
 * turns that token into a job id, or into null on failure.
 */
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Common.Data.Messages;
using JobManager.Logic.Interfaces;

namespace JobManager.Tests
{
    /// <summary>
    /// Writes objzf trays as the slicer does: the UTF-16 objtf key/value file, the snapshot, the
    /// estimation file and the metadata the job manager validates.
    /// </summary>
    internal static class Trays
    {
        /// <summary>
        /// The tests compare the snapshot the service returns against these exact bytes.
        /// </summary>
        public static readonly byte[] Snapshot = { 0x89, 0x50, 0x4E, 0x47, 1, 2, 3, 4 };

        public static string Create(string folder, string name, int slices, int machineId = 2280, string apiVersion = "1.0.3", bool katana = false)
        {
            // ZipFile.Open in Create mode fails if the file already exists, so each name can be
            // created once per folder.
            var path = Path.Combine(folder, name + ".objzf");
            using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                // Each key line is followed by its "Value ..." line, joined with CRLF and ended by
                // an End key.
                Write(zip, name + ".OBJTF", Encoding.Unicode, string.Join("\r\n",
                    "Job Type", "Value 3",
                    "Original File name", "Value part.stl",
                    "Original File name", "Value part.stl",
                    "TraySnapshotFilePath", "Value snapshot.png",
                    "xmlEstimationFilePath", "Value estimation.xml",
                    "End", "Value 0"));
                zip.CreateEntry("snapshot.png").Open().Using(s => s.Write(Snapshot, 0, Snapshot.Length));
                // The total time is two seconds per slice, with one Slice element per slice. For
                // example, 4 slices give TimeSpanSeconds "8" and four Slice elements.
                Write(zip, "estimation.xml", Encoding.UTF8,
                    "<Estimation TimeSpanSeconds=\"" + (slices * 2).ToString(CultureInfo.InvariantCulture) + "\" TimePerSlice=\"2\">" +
                    "<Material Name=\"ModelCyan\" Grams=\"12.5\" /><Material Name=\"SupportGel\" Grams=\"4\" Support=\"true\" />" +
                    string.Concat(Enumerable.Repeat("<Slice Time=\"2\"><Consumption Name=\"ModelCyan\" Value=\"100\" /></Slice>", slices)) +
                    "</Estimation>");
                // The rejection tests vary machineId and apiVersion here to get WrongMachineId and
                // WrongVersion.
                Write(zip, "Metadata.json", Encoding.UTF8,
                    "{ \"MachineId\": " + machineId + ", \"ApiServiceVersion\": \"" + apiVersion + "\", \"PrintMode\": 3 }");
                if (katana)
                {
                    // Only trays created with katana get this extra file.
                    Write(zip, "SlicerType.json", Encoding.UTF8, "{ \"SlicerType\": \"Tray slicer is 2\" }");
                }
            }
            return path;
        }

        public static UploadFileResult Upload(IPrinterConnectivity connectivity, string path, string fileTypeKey = "objzf_file")
        {
            using (var stream = File.OpenRead(path))
            using (var md5 = MD5.Create())
            {
                // Hashes the file's bytes as read again from disk. "X2" gives two uppercase hex
                // digits per byte, so the 16-byte MD5 becomes 32 characters.
                var checkSum = string.Concat(md5.ComputeHash(File.ReadAllBytes(path)).Select(b => b.ToString("X2")));
                // The stream is disposed once this call returns, so the upload must be read during
                // the call.
                return connectivity.UploadFile(new UploadFileParameters
                {
                    MacAddress = "test-client",
                    FileName = Path.GetFileName(path),
                    FileStream = stream,
                    FileCheckSum = checkSum,
                    FileTypeKey = fileTypeKey,
                    FileSize = stream.Length
                });
            }
        }

        public static string AddJob(IPrinterConnectivity connectivity, string fileToken, string trayName, int startDelaySeconds = 0)
        {
            var result = connectivity.BuildTrayFromFile(new BuildTrayBasicParameters
            {
                MacAddress = "test-client",
                HostName = "test-host",
                TrayToken = fileToken,
                TrayName = trayName,
                PrintStartDelaySeconds = startDelaySeconds
            });
            // Returns null on failure instead of throwing, so callers assert on the result.
            return result.IsSuccess ? result.JobId : null;
        }

        private static void Write(ZipArchive zip, string entry, Encoding encoding, string text)
        {
            // Disposing the writer flushes and closes the entry. In Create mode only one entry can
            // be open at a time, so it must close before the next CreateEntry.
            using (var writer = new StreamWriter(zip.CreateEntry(entry).Open(), encoding))
            {
                writer.Write(text);
            }
        }

        /// <summary>
        /// Disposes the entry stream after the write, for the same one-open-entry rule as Write.
        /// </summary>
        private static void Using(this Stream stream, System.Action<Stream> write)
        {
            using (stream) { write(stream); }
        }
    }
}
