/*
 * Checks .cmb and .cmb.gz file names, gets a job name from them, and converts files between the
 * two forms with GZip. IsCompressed and ToJobName strip a trailing .gz and then .cmb, and both
 * compare extensions ignoring case. IsCompressed rejects any name that has no .cmb under the
 * optional .gz, while ToJobName returns a name it does not recognise unchanged. CompressCMB and
 * DecompressCMB each write the converted file next to the input and then delete the input in a
 * finally block, so the source file is removed even when conversion throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace Peldenor.Parameters.Parameters
{
    public class CmbFileUtils
    {
        /// <summary>
        /// Each extension keeps its leading dot because it is compared with the output of
        /// Path.GetExtension, which includes the dot.
        /// </summary>
        public const string StlExtension = ".stl";
        public const string CmbExtension = ".cmb";
        public const string GZExtension = ".gz";

        public static bool IsCompressed(string cmbFilename)
        {
            if (String.IsNullOrWhiteSpace(cmbFilename))
            {
                throw new ArgumentException("Invalid cmb name!" + cmbFilename);
            }

            var name = cmbFilename;
            bool isCompressed = false;
            // Example: "part.CMB.GZ" matches here ignoring case and becomes "part.CMB", which
            // passes the .cmb check, so the result is true; "part.gz" becomes "part" and fails
            // that check.
            if (GZExtension.Equals(Path.GetExtension(cmbFilename), StringComparison.InvariantCultureIgnoreCase))
            {
                name = Path.GetFileNameWithoutExtension(cmbFilename);
                if (String.IsNullOrWhiteSpace(name))
                {
                    throw new ArgumentException("Invalid cmb.gz name!" + cmbFilename);
                }
                isCompressed = true;
            }

            if (!CmbExtension.Equals(Path.GetExtension(name), StringComparison.InvariantCultureIgnoreCase))
            {
                throw new ArgumentException("Invalid cmb.gz name!" + cmbFilename);       
            }

            return isCompressed;
        }

        public static string ToJobName(string cmbFilename)
        {
            if (String.IsNullOrWhiteSpace(cmbFilename))
            {
                throw new ArgumentException("Invalid cmb name!" + cmbFilename);
            }

            var name = cmbFilename;

            if (GZExtension.Equals(Path.GetExtension(name), StringComparison.InvariantCultureIgnoreCase))
            {
                // GetFileNameWithoutExtension also drops any directory, so "jobs/part.cmb.gz" ends
                // as "part". A name with neither extension keeps its directory and is returned as
                // given.
                name = Path.GetFileNameWithoutExtension(name);
                if (String.IsNullOrWhiteSpace(name))
                {
                    throw new ArgumentException("Invalid cmb.gz name!" + cmbFilename);
                }
            }


            if (CmbExtension.Equals(Path.GetExtension(name), StringComparison.InvariantCultureIgnoreCase))
            {
                name = Path.GetFileNameWithoutExtension(name);
            }
            return name;
        }

        /// <summary>
        /// Decompresses the specified CMB.GZ file. CMB is the output.
        /// </summary>
        /// <param name="fileToDecompress">The file to decompress.</param>
        /// <returns></returns>
        public static string DecompressCMB(FileInfo fileToDecompress)
        {
            try
            {
                using (FileStream originalFileStream = fileToDecompress.OpenRead())
                {
                    string currentFileName = fileToDecompress.FullName;
                    // The output path drops only the last extension, so "a.cmb.gz" is written as
                    // "a.cmb". File.Create overwrites any file already at that path.
                    string newFileName = currentFileName.Remove(currentFileName.Length - fileToDecompress.Extension.Length);

                    using (FileStream decompressedFileStream = File.Create(newFileName))
                    {
                        using (GZipStream decompressionStream = new GZipStream(originalFileStream, CompressionMode.Decompress))
                        { 
                            decompressionStream.CopyTo(decompressedFileStream);
                        }
                    }
                    return newFileName;
                }
            }
            finally
            {
                // This runs after the using blocks have closed both streams, and it deletes the
                // input whether or not decompression succeeded.
                if (File.Exists(fileToDecompress.FullName))
                {
                    File.Delete(fileToDecompress.FullName);
                }
            }
        }


        /// <summary>
        /// Compresses the specified CMB file, CMB.GZ is the output
        /// </summary>
        /// <param name="fileToCompress">The file to compress.</param>
        /// <returns></returns>
        public static string CompressCMB(FileInfo fileToCompress)
        {
            try
            {
                string newFileName = fileToCompress.FullName + GZExtension;
                if (File.Exists(newFileName))
                {
                    File.Delete(newFileName);
                }

                using (FileStream originalFileStream = fileToCompress.OpenRead())
                {
                    using (FileStream compressedFileStream = File.Create(newFileName))
                    {
                        // The GZip stream is disposed before the file stream it wraps, so the GZip
                        // trailer is written before the file is closed.
                        using (GZipStream compressionStream = new GZipStream(compressedFileStream, CompressionMode.Compress))
                        { 
                            originalFileStream.CopyTo(compressionStream);
                        }
                    }

                    return newFileName;
                }
            }
            finally
            {
                if (File.Exists(fileToCompress.FullName))
                {
                    File.Delete(fileToCompress.FullName);
                }
            }
        }
    }
}
