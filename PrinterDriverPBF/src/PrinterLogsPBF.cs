/*
 * Downloads a printer's log archive or support bundle through the service wrapper. For logs, it
 * unpacks the archive into a new temporary folder and describes each timestamped log as a
 * SanitizedPrinterFile covering one hour. A static one-slot semaphore lets only one download run
 * at a time across all instances. Each GetLogFiles overload takes the lock and GetSanitizedLogs
 * releases it in its finally block, or the overload releases it itself if the download throws; so
 * GetSanitizedLogs must only be reached with the lock held. The downloaded archive is deleted
 * after extraction, while the extracted files remain for the caller.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using PrinterService;

namespace PrinterDriverPBF
{
    public class PrinterLogsPBF
    {
        private const string logfileType = "PBF.PrinterLog";
        private const int logfileDurationSeconds = 3600;

        private static SemaphoreSlim _logFileLock = new SemaphoreSlim(1);
        private readonly PBFLogger _logger;

        public PrinterLogsPBF(PBFLogger logger = null)
        {
            _logger = logger;
        }

        /// <summary>
        /// The returned stream is cast to FileStream inside the try, so a failed download or a
        /// stream of another type releases the lock before the exception propagates.
        /// </summary>
        public async Task<ISanitizedLogs> GetLogFiles(IPrinterServiceWrapperPBF printerServiceWrapper, string watermark, CancellationToken cancellationToken)
        {
            await _logFileLock.WaitAsync();
            FileStream fileStream;
            try
            {
                fileStream = (FileStream)await printerServiceWrapper.GetLogFiles(watermark);
            }
            catch
            {
                _logFileLock.Release();
                throw;
            }
            return GetSanitizedLogs(fileStream);
        }

        public async Task<ISanitizedLogs> GetLogFiles(IPrinterServiceWrapperPBF printerServiceWrapper, string watermark, string requestType, CancellationToken cancellationToken)
        {
            await _logFileLock.WaitAsync();
            FileStream fileStream;
            try
            {
                fileStream = (FileStream)await printerServiceWrapper.GetLogFiles(watermark, requestType);
            }
            catch
            {
                _logFileLock.Release();
                throw;
            }
            return GetSanitizedLogs(fileStream);
        }

        private ISanitizedLogs GetSanitizedLogs(FileStream fileStream)
        {
            // A new GUID on each call keeps repeated or overlapping extractions in separate
            // folders.
            var extractPath = Path.GetTempPath() + Guid.NewGuid() + "_logFiles";
            string filePath = "";

            try
            {
                filePath = fileStream.Name;
                var filename = Path.GetFileNameWithoutExtension(filePath);
                // The stream is closed before extraction so that ExtractToDirectory can open the
                // archive file and the finally block can delete it.
                fileStream.Close();
                ZipFile.ExtractToDirectory(filePath, extractPath);

                var logList = new List<SanitizedPrinterFile>();
                var directory = new DirectoryInfo(extractPath);
                var fileList = directory.GetFiles("*.log.zip").Concat(directory.GetFiles("*.csv.gz")).Concat(directory.GetFiles("*.csv.zip"));
                foreach (var logInfo in fileList)
                {
                    // Only files whose names contain eight digits, a dash and six digits get an
                    // entry, read as yyyyMMdd-HHmmss; the others are skipped. A start of T seconds
                    // gives a range from T to T + 3600. Digits that form no valid date, such as
                    // month 13, make ParseExact throw, and that exception is logged and rethrown.
                    var regex = new Regex(@"\d{8}-\d{6}");
                    var match = regex.Match(logInfo.Name);
                    if (match.Success)
                    {
                        var time = DateTimeUtil.DateTimeToUnixTimestamp(DateTime.ParseExact(match.Groups[0].Value, "yyyyMMdd-HHmmss", CultureInfo.InvariantCulture));
                        var endTime = time + logfileDurationSeconds;
                        var filepath = directory.FullName + "\\" + logInfo.Name;
                        var log = new SanitizedPrinterFile
                        {
                            Type = logfileType,
                            Path = filepath,
                            RangeStart = time,
                            RangeEnd = endTime
                        };

                        logList.Add(log);
                    }
                }
                return new SanitizedLogsPBF(logList, filename);
            }
            catch (Exception e)
            {
                _logger?.Error(e, "GetLogFiles failed");
                throw e;
            }
            finally
            {
                // Runs on both success and failure. If reading the stream name failed, filePath is
                // still empty and File.Exists returns false, so nothing is deleted.
                _logFileLock.Release();
                if (File.Exists(filePath))
                    File.Delete(filePath);
            }
        }

        /// <summary>
        /// Takes the same lock, disposes the downloaded stream and returns only its file path; the
        /// file itself is left on disk.
        /// </summary>
        public async Task<string> GetSupportFiles(IPrinterServiceWrapperPBF printerServiceWrapper)
        {
            await _logFileLock.WaitAsync();
            try
            {
                using (FileStream fileStream = (FileStream)await printerServiceWrapper.GetSupportFiles())
                {
                    return fileStream.Name;
                }
            }
            catch (Exception e)
            {
                _logger?.Error(e, "GetSupportFiles failed");
                throw e;
            }
            finally
            {
                _logFileLock.Release();
            }
        }
    }
}
