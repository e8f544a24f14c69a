/*
 * Wraps a ZipArchive in Create mode, opened either as a new file at a path or over a caller's
 * stream. Entries are added from files on disk or from text. The archive is only fully written
 * when Dispose runs. GetPath returns null when the stream constructor was used.
 */
using System.IO;
using System.IO.Compression;

namespace Gatherer.Facade {
    public class Zip: IZip {
        private ZipArchive zip;
        private string filePath;

        public Zip(string filePath) {
            this.zip = ZipFile.Open(filePath, ZipArchiveMode.Create);
            this.filePath = filePath;
        }

        public Zip(Stream stream) {
            this.zip = new ZipArchive(stream, ZipArchiveMode.Create);
            this.filePath = null;
        }

        /// <summary>
        /// The entry is named by the file name alone, so directory parts of the path are not kept
        /// in the archive.
        /// </summary>
        public void AddFileToZip(string filePath) => this.zip.CreateEntryFromFile(filePath, Path.GetFileName(filePath), CompressionLevel.Optimal);

        public void Dispose() {
            this.zip.Dispose();
        }

        public string GetPath() {
            return filePath;
        }

        public void Delete() {
            File.Delete(this.GetPath());
        }
        
         public void CreateFileToZip(string fileName, string contents) {
            var entry = this.zip.CreateEntry(fileName);
            var entryStream = new StreamWriter(entry.Open());            
            entryStream.Write(contents);
            // Closing the writer flushes the text and closes the entry stream, since a Create-mode
            // archive allows only one open entry stream at a time.
            entryStream.Close();
        }
    }
}
