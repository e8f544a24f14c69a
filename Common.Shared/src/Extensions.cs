using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Common.Shared
{
    /// <summary>
    /// Methods to extend the given base types.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Converts the current version to the respective <see cref="Version"/> object.
        /// </summary>
        /// <param name="value">The current version string.</param>
        /// <returns>The respective <see cref="Version"/> object.</returns>
        public static Version ToVersion(this string value)
        {
            // Throws for null, empty or malformed text. It needs two to four numeric parts, for
            // example "1.2.3".
            return new Version(value);
        }

        /// <summary>
        /// Resolves a path that might contain some placeholders to an absolute path.
        /// </summary>
        /// <param name="value">The path to resolve.</param>
        /// <returns>The resolved path.</returns>
        /// <exception cref="ApplicationException">If the given string represents a relative path and the default one couldn't be found.</exception>
        public static string ResolvePath(this string value)
        {
            // Null, empty and whitespace input are returned unchanged.
            if (string.IsNullOrWhiteSpace(value))
            {
                return value;
            }

            // Placeholders match case-insensitively and are replaced before environment variables
            // are expanded. This means %StudioDataFolder% is read from appSettings, not from the
            // environment.
            value = Regex.Replace(value, @"%StudioDataFolder%", ConfigurationManager.AppSettings["StudioDataFolder"] ?? "$0", RegexOptions.IgnoreCase);
            value = Regex.Replace(value, @"%ApplicationStartup%", AppDomain.CurrentDomain.BaseDirectory, RegexOptions.IgnoreCase);

            value = Environment.ExpandEnvironmentVariables(value);

            return value;
        }

        /// <summary>
        /// Zip encoding a string value, used for compression to save
        /// database space for strings object
        /// </summary>
        /// <param name="value">original string</param>
        /// <returns>compressed string</returns>
        public static string Zip(this string value)
        {
            // Null and empty both produce an empty string, and UnZip maps empty back to empty. A
            // null input therefore comes back as an empty string.
            if (string.IsNullOrEmpty(value))
            {
                return "";
            }
            var buffer = Encoding.UTF8.GetBytes(value);
            var ms = new MemoryStream();

            // leaveOpen is true so the memory stream stays readable after the gzip stream is
            // disposed. Disposing flushes the last compressed block, so the copy must come after
            // this block.
            using (GZipStream zip = new GZipStream(ms, CompressionMode.Compress, true))
            {
                zip.Write(buffer, 0, buffer.Length);
            }
            ms.Position = 0;

            var compressed = new byte[ms.Length];
            ms.Read(compressed, 0, compressed.Length);

            // Layout: a 4-byte uncompressed length (the UTF-8 byte count, in platform byte order),
            // then the gzip data, all Base64-encoded. For example, "héllo" is 6 UTF-8 bytes, so
            // the prefix holds 6.
            var compressedData = new byte[compressed.Length + 4];
            Buffer.BlockCopy(compressed, 0, compressedData, 4, compressed.Length);
            Buffer.BlockCopy(BitConverter.GetBytes(buffer.Length), 0, compressedData, 0, 4);
            return Convert.ToBase64String(compressedData);
        }

        /// <summary>
        /// Zip decoding a compressed string value, used to retrieve values
        /// from database.
        /// </summary>
        /// <param name="value">Compressed string</param>
        /// <returns>Original string</returns>
        public static string UnZip(this string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return "";
            }

            //Read the result byte array.
            var gZipBuffer = Convert.FromBase64String(value);

            //Create a memory stream and use it to unzip the result.
            using (MemoryStream ms = new MemoryStream())
            {
                // The prefix sizes the output buffer. The gzip stream starts at offset 4.
                int dataLength = BitConverter.ToInt32(gZipBuffer, 0);
                ms.Write(gZipBuffer, 4, gZipBuffer.Length - 4);

                var buffer = new byte[dataLength];

                ms.Position = 0;
                using (GZipStream zip = new GZipStream(ms, CompressionMode.Decompress))
                {
                    int offset = 0;
                    int read;
                    while (offset < buffer.Length && (read = zip.Read(buffer, offset, buffer.Length - offset)) > 0)
                    {
                        offset += read;
                    }
                }

                return Encoding.UTF8.GetString(buffer);
            }
        }

        /// <summary>
        /// Determines whether an enumerable collection of an unknown type has items or not.
        /// </summary>
        /// <typeparam name="T">The type of the items in the enumerable collection.</typeparam>
        /// <param name="enumerable">The enumerable collection to check.</param>
        /// <returns>A value indicating whether the enumerable collection is empty or not.</returns>
        public static bool IsEmpty<T>(this IEnumerable<T> enumerable)
        {
            return !enumerable.Any();
        }

        /// <summary>
        /// Determines whether an enumerable collection of an unknown type has items or not.
        /// </summary>
        /// <typeparam name="T">The type of the items in the enumerable collection.</typeparam>
        /// <param name="enumerable">The enumerable collection to check.</param>
        /// <returns>A value indicating whether the enumerable collection is empty or not.</returns>
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> enumerable)
        {
            return enumerable == null || !enumerable.Any();
        }

        /// <summary>
        /// Provides a safe way to go over an enumerable collection so that the collection 
        /// itself can be changed in the beggining of the foreach loop.
        /// </summary>
        /// <typeparam name="T">The type of the items in the enumerable collection.</typeparam>
        /// <param name="enumerable">The enumerable collection to go over.</param>
        /// <param name="action">The action to take on each item.</param>
        public static void SafeForEach<T>(this IEnumerable<T> enumerable, Action<T> action)
        {
            // ToList copies the items first, so the action may add to or remove from the source
            // without breaking the loop. A null source throws.
            foreach (var item in enumerable.ToList().AsEnumerable())
            {
                action(item);
            }
        }

        /// <summary>
        /// Performs the given action on each item of the collection; does nothing for a null or empty collection.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> enumerable, Action<T> action)
        {
            // Unlike SafeForEach, a null source is allowed. The source is enumerated directly, so
            // the action must not modify it.
            if (IsNullOrEmpty(enumerable))
            {
                return;
            }

            foreach (var item in enumerable)
            {
                action(item);
            }
        }

        /// <summary>
        /// Transforms an IEnumerable collection to a concurrent one.
        /// </summary>
        /// <typeparam name="T">The type of items in the collection.</typeparam>
        /// <param name="enumerable">The enumerable collection.</param>
        /// <param name="nothrow">If the enumerable collection is null then determines whether to throw an exception or not</param>
        /// <returns>The concurrent list with the IEnumerable elements</returns>
        public static ConcurrentList<T> ToConcurrentList<T>(this IEnumerable<T> enumerable, bool nothrow = false)
        {
            return new ConcurrentList<T>(enumerable, nothrow);
        }

        /// <summary>
        /// Restricts the affinity of the process to a fixed subset of cores when the embedded install is present
        /// and more than one core is available.
        /// </summary>
        /// <param name="process">Current process</param>
        /// <param name="logger">Logger</param>
        /// <param name="throwOnError">Should we intercept and log the exception or let it float up</param>
        /// <returns>true if the core was set, false otherwise</returns>
        public static bool SetAffinityWithEmbedded(this Process process, LoggerWrapper.ICommonLoggerWrapper logger = null, bool throwOnError = false)
        {
            if (logger == null)
            {
                logger = LoggerWrapper.Logger.Instance;
            }
            logger.StampStart();
            bool result;
            try
            {
                // Looks up HKLM through the 32-bit registry view. Without the key, affinity is
                // left unchanged and the method still returns true.
                if (RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey(@"Software\Brisavia Ltd.") == null)
                {
                    logger.Debug("Could not find embedded install in registry, we do not set processor affinity" +
                        " in that case (using all cores).");
                }
                else
                {
                    logger.Debug("Total number of available cores: {0}", new[] { Environment.ProcessorCount.ToString() });
                    if (Environment.ProcessorCount > 1)
                    {
                        var processorAffinity = (ulong)(long)process.ProcessorAffinity;
                        // Keeps only cores whose index mod 4 is 2 or 3. For example, 8 cores with
                        // mask 0xFF becomes 0xCC, which is cores 2, 3, 6 and 7.
                        processorAffinity &= 0xCCCCCCCCCCCCCCCCUL;
                        process.ProcessorAffinity = (IntPtr)(long)processorAffinity;
                    }
                }

                result = true;
            }
            catch (Exception e)
            {
                // Any failure, including in the registry lookup, is logged and reported as false
                // unless throwOnError is set. When rethrowing, StampEnd is not reached.
                logger.Fatal("Failed to set process affinity:", e);
                result = false;

                if (throwOnError)
                {
                    throw;
                }
            }

            logger.StampEnd();
            return result;
        }

        /// <summary>
        /// Returns the current item using the yield mechanism.
        /// </summary>
        /// <typeparam name="T">The type of the current item.</typeparam>
        /// <param name="item">The current item.</param>
        /// <returns>The enumerable of the current item.</returns>
        public static IEnumerable<T> Yield<T>(this T item)
        {
            // Deferred. Nothing runs until the sequence is enumerated, and it always holds exactly
            // one item, even a null.
            yield return item;
        }

        /// <summary>
        /// Gets the list of "Lit Bits"
        /// </summary>
        /// <param name="number">the number the bits are set on</param>
        /// <returns>list of indices</returns>
        public static IEnumerable<int> GetLitBits(this int number)
        {
            var listNumbers = new List<int>();
            // All 32 bits are tested, including the sign bit, so negative numbers report bit 31.
            // For example, 10 (binary 1010) gives [1, 3].
            for (var i = 0; i < 32; i++)
            {
                if (((number >> i) & 1) != 0)
                {
                    listNumbers.Add(i);
                }
            }

            return listNumbers;
        }

        /// <summary>
        /// Take last given number of elements from an enumerable.
        /// </summary>
        /// <typeparam name="T">Element's type.</typeparam>
        /// <param name="source">An enumerable.</param>
        /// <param name="N">Number of elements to extract.</param>
        /// <returns>An enumerable with the last N elements.</returns>
        public static IEnumerable<T> TakeLast<T>(this IEnumerable<T> source, int N)
        {
            // Enumerates the source twice, once for Count and once for Skip. For example, 5 items
            // with N = 2 skips 3. N above the count returns everything, and N of zero or less
            // returns nothing.
            return source.Skip(Math.Max(0, source.Count() - N));
        }
    }
}
