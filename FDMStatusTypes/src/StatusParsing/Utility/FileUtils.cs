/*
 * Small helpers for reading text lines from a stream, encoding strings to bytes, and making or
 * checking file names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace FDMStatusTypes.StatusParsing.Utility
{
    public static class FileUtils
    {
        /// <summary>
        /// Writes no byte order mark and throws on invalid characters such as unpaired surrogates
        /// instead of replacing them.
        /// </summary>
        static readonly UTF8Encoding UTFNOBOM = new UTF8Encoding(false, true);

        /// <summary>
        /// A lazy iterator: the stream is opened when enumeration starts and closed when it ends or
        /// the enumerator is disposed, so each new enumeration calls streamProvider again.
        /// </summary>
        public static IEnumerable<string> ReadLines(Func<Stream> streamProvider, Encoding encoding)
        {
            using (Stream stream = streamProvider())
            using (StreamReader reader = new StreamReader(stream, encoding))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    yield return line;
                }
            }
        }

        public static IEnumerable<string> ReadLines(Func<Stream> streamProvider)
        {
            return ReadLines(streamProvider, Encoding.UTF8);
        }

        public static byte[] BytesNoBOM(string content)
        {
            // Null and empty strings both give an empty array.
            if (string.IsNullOrEmpty(content))
                return new byte[] {};

            return UTFNOBOM.GetBytes(content);
        }

        /// <summary>
        /// Replaces each character the platform forbids in file names with an underscore; the set
        /// depends on the operating system.
        /// </summary>
        public static string ToValidFilename(string filename)
        {
            char[] invalidFilenameChars = Path.GetInvalidFileNameChars();
            foreach (var invalidChar in invalidFilenameChars)
            {
                filename = filename.Replace(invalidChar, '_');
            }

            return filename;
        }

        public static bool IsInvalidFileName(string filename)
        {
            // True for null, empty, or any name containing a forbidden character.
            return string.IsNullOrEmpty(filename) || !(filename.IndexOfAny(Path.GetInvalidFileNameChars()) < 0);
        }
    }
}
