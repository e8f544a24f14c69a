/*
 * Reads tray information: a placeholder preview for PFF trays and, for objzf zip archives, the
 * print mode, snapshot bytes, estimation data and slicer type. The objzf path opens the archive
 * once and scans its objtf entry, a UTF-16 text file, for the print mode and the names of
 * auxiliary entries. Each auxiliary entry is extracted to a GUID-named temp folder, read, and the
 * folder deleted. A missing objtf entry or print mode throws, while a missing auxiliary entry or a
 * failure reading it is logged and yields null or 0.
 */
using Common.Data.Helpers;
using Common.Data.Helpers.Database.JobMgmt;
using Common.LoggerWrapper;
using Newtonsoft.Json.Linq;
using SlicerBridge;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Common.Data.Enums;

namespace JobManager.SlicerWrapper.Utils
{
    public class TrayInfoReader : ITrayInfoReader
    {
        private readonly ICommonLoggerWrapper _logger;

        /// <summary>
        /// Keys searched for in the objtf text; the line after a key's line names the auxiliary
        /// entry.
        /// </summary>
        private const string ESTIMATIONS_XML_ENTRY_KEY = "xmlEstimationFilePath";
        private const string TRAY_SNAPSHOT_ENTRY_KEY = "TraySnapshotFilePath";
        private const string SLICER_TYPE_ENTRY_KEY = "slicerSelectionFilePath";

        public TrayInfoReader(ICommonLoggerWrapper logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Only SnapshotData is filled, from No_Preview_Tray.png in the application folder; a
        /// missing image makes ReadAllBytes throw.
        /// </summary>
        public TrayInfo ReadPffTray()
        {
            return new TrayInfo
            {
                SnapshotData = File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "No_Preview_Tray.png"))
            };
        }

        public TrayInfo ReadObjzfTray(string trayFileFullPath)
        {
            var result = new TrayInfo();
            // A missing file returns an empty TrayInfo instead of throwing.
            if (File.Exists(trayFileFullPath))
            {
                using (var objzfFile = ZipFile.OpenRead(trayFileFullPath))
                {
                    // Print mode is read first because the estimation step needs it. If this step
                    // throws, nothing else is read and the exception leaves the method after the
                    // archive is disposed.
                    result.PrintMode = GetPrintModeFromObjzfFile(objzfFile);
                    result.SnapshotData = GetTraySnapshotFromObjzfFile(objzfFile);
                    result.EstimationData = GetEstimationDataFromObjzfFile(objzfFile, result.PrintMode);
                    result.SlicerType = GetSlicerTypeFromObjzfFile(objzfFile);
                }
            }

            return result;
        }

        /// <summary>
        /// Takes the first entry whose extension equals "." plus the OBJTF enum name, compared
        /// case-sensitively. It extracts that entry and parses the number on the line after the
        /// "Job Type" line.
        /// </summary>
        private static int GetPrintModeFromObjzfFile(ZipArchive objzfFile)
        {
            var objtfExtension = $".{eFileTrayType.OBJTF}";
            var objTrayFile = objzfFile.Entries.FirstOrDefault(entry => Path.GetExtension(entry.Name) == objtfExtension);
            if (objTrayFile == null)
            {
                throw new Exception("No objtf file found in objzf archive");
            }

            // extract objtf to a temp file so we can check its contents for print type
            var extractFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            // The GUID folder is removed in the finally block whether parsing succeeds or throws.
            try
            {
                if (Directory.Exists(extractFolder))
                {
                    Directory.Delete(extractFolder, true);
                }
                Directory.CreateDirectory(extractFolder);
                var printFileFullPath = Path.Combine(extractFolder, objTrayFile.Name);
                objTrayFile.ExtractToFile(printFileFullPath, true);

                // SkipWhile drops lines up to the "Job Type" line, Skip(1) drops that line, and
                // First takes the next one. If "Job Type" is absent or on the last line, First
                // throws InvalidOperationException.
                var jobTypeLine = File.ReadLines(printFileFullPath, Encoding.Unicode)
                    .SkipWhile(line => !line.Contains("Job Type"))
                    .Skip(1).Take(1).First();

                // Takes the first run of digits, e.g. "Mode 12 (x)" yields 12. A line with no
                // digits, or a number too large for int, reaches the exception below.
                var match = Regex.Match(jobTypeLine, @"\d+");
                if (match.Success && int.TryParse(match.Value, out int printMode))
                {
                    return printMode;
                }
                else
                {
                    throw new Exception("No print mode found in objtf file. Searched for: Job Type");
                }
            }
            finally
            {
                // cleanup
                Directory.Delete(extractFolder, true);
            }
        }

        private byte[] GetTraySnapshotFromObjzfFile(ZipArchive objzfFile)
        {
            var traySnapshotFile = GetAuxiliaryFileNameFromPrintFile(objzfFile, TRAY_SNAPSHOT_ENTRY_KEY);
            // A null name from the lookup matches no entry, so it ends in the null return below.
            var snapshotEntry = objzfFile.Entries.FirstOrDefault(x => traySnapshotFile == x.Name);
            if (snapshotEntry == null)
            {
                _logger.Info("No tray snapshot file found in objzf archive");
                return null;
            }

            // Called outside the try, so an entry whose folder would escape the temp base throws
            // InvalidDataException out of ReadObjzfTray instead of returning null.
            var extractFolder = GetExtractFolder(snapshotEntry);
            try
            {
                // extract snapshot file to a temp file so that we can read the bytes from it
                if (Directory.Exists(extractFolder))
                {
                    Directory.Delete(extractFolder, true);
                }
                Directory.CreateDirectory(extractFolder);
                var snapshotFileFullPath = Path.Combine(extractFolder, snapshotEntry.Name);
                snapshotEntry.ExtractToFile(snapshotFileFullPath, true);
                return File.ReadAllBytes(snapshotFileFullPath);
            }
            catch (Exception exception)
            {
                _logger.Error("Error while reading snapshot file data from objzf", exception);
                return null;
            }
            finally
            {
                Directory.Delete(extractFolder, true);
            }
        }

        /// <summary>
        /// Extracts the estimations entry named in the objtf text and passes its path with the
        /// print mode to PrinterBridge; any failure inside the try is logged and gives null.
        /// </summary>
        private EstimationDataFromFile GetEstimationDataFromObjzfFile(ZipArchive objzfFile, int printMode)
        {
            var estimationsFile = GetAuxiliaryFileNameFromPrintFile(objzfFile, ESTIMATIONS_XML_ENTRY_KEY);
            var estimationsEntry = objzfFile.Entries.FirstOrDefault(x => estimationsFile == x.Name);
            if (estimationsEntry == null)
            {
                _logger.Info("No estimation data found in objzf archive");
                return null;
            }

            var extractFolder = GetExtractFolder(estimationsEntry);
            try
            {
                // extract estimation file to a temp file so that we can read the bytes from it
                if (Directory.Exists(extractFolder))
                {
                    Directory.Delete(extractFolder, true);
                }
                Directory.CreateDirectory(extractFolder);
                var estimationHolderFileFullPath = Path.Combine(extractFolder, estimationsEntry.Name);
                estimationsEntry.ExtractToFile(estimationHolderFileFullPath, true);
                return PrinterBridge.GetEstimationDataFromFile(estimationHolderFileFullPath, printMode);
            }
            catch (Exception exception)
            {
                _logger.Error("Error while getting estimation data from objzf", exception);
                return null;
            }
            finally
            {
                Directory.Delete(extractFolder, true);
            }
        }

        /// <summary>
        /// Matches an entry named exactly SlicerType.json in any folder of the archive. Here 0
        /// means the entry is absent or unreadable, while ReadSlicerType itself falls back to 1.
        /// </summary>
        private int GetSlicerTypeFromObjzfFile(ZipArchive objzfFile)
        {
            var slicerTypeFile = "SlicerType.json";
            var slicerTypeEntry = objzfFile.Entries.FirstOrDefault(x => slicerTypeFile == x.Name);
            if (slicerTypeEntry == null)
            {
                _logger.Info("No slicer type found in objzf archive");
                return 0;
            }

            var extractFolder = GetExtractFolder(slicerTypeEntry);
            try
            {
                // extract slicer type file to a temp file so that we can read it
                if (Directory.Exists(extractFolder))
                {
                    Directory.Delete(extractFolder, true);
                }
                Directory.CreateDirectory(extractFolder);
                var slicerTypeFileFullPath = Path.Combine(extractFolder, slicerTypeEntry.Name);
                slicerTypeEntry.ExtractToFile(slicerTypeFileFullPath, true);
                return ReadSlicerType(slicerTypeFileFullPath);
            }
            catch (Exception exception)
            {
                _logger.Error("Error while getting slicer type from objzf", exception);
                return 0;
            }
            finally
            {
                Directory.Delete(extractFolder, true);
            }
        }


        /// <summary>
        /// Appends the entry's directory part to a new GUID folder under temp and resolves ".."
        /// segments with GetFullPath. The result must be the base or lie below it: a/b/s.png gives
        /// base\a\b, while ../../s.png resolves above the base and throws. A root entry has an
        /// empty directory part and gets the base itself. The separator suffix stops a sibling
        /// whose name merely starts with the base name from passing.
        /// </summary>
        private static string GetExtractFolder(ZipArchiveEntry entry)
        {
            var baseFolder = Path.GetFullPath(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));
            var extractFolder = Path.GetFullPath(Path.Combine(baseFolder, Path.GetDirectoryName(entry.FullName)));
            if (!string.Equals(extractFolder, baseFolder, StringComparison.OrdinalIgnoreCase) &&
                !extractFolder.StartsWith(baseFolder + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidDataException($"Entry '{entry.FullName}' in objzf archive points outside of the extraction folder");
            }
            return extractFolder;
        }

        /// <summary>
        /// Takes the first property whose JSON text, name and value together, contains "Type". It
        /// splits the value on single spaces and keeps the first character of the fourth word, so
        /// "a b c 2x" gives 2. A missing property or a non-digit gives 1. Too few words throw, and
        /// the caller turns that into 0.
        /// </summary>
        private int ReadSlicerType(string fullPath)
        {
            string sliceType = "";
            using (StreamReader file = new StreamReader(fullPath))
            {
                var json = file.ReadToEnd();

                var parsedJson = JObject.Parse(json);

                foreach (var jProperty in parsedJson.Properties())
                {
                    if (jProperty.ToString().Contains("Type"))
                    {
                        sliceType = jProperty.Value.ToString().Split(' ')[3].Substring(0, 1);
                        break;
                    }
                }
            }
            return Int32.TryParse(sliceType, out var type) ? type : 1;
        }

        /// <summary>
        /// Reads the first OBJTF entry line by line as UTF-16 until a line contains keyToSearch. It
        /// returns the file name part of the next line after dropping six characters, the length of
        /// "Value ", so "Value C:\x\tray.png" yields tray.png.
        /// </summary>
        private string GetAuxiliaryFileNameFromPrintFile(ZipArchive objzfFile, string keyToSearch)
        {
            using (var streamReader = new StreamReader(
                objzfFile.Entries.First(x => "." + eFileTrayType.OBJTF == Path.GetExtension(x.Name)).Open(),
                Encoding.Unicode))
            {
                var line = string.Empty;
                while (!line.Contains(keyToSearch) && !streamReader.EndOfStream)
                {
                    line = streamReader.ReadLine();
                }
                // Null comes back when the key never appears, and also when the key line is the
                // last line, since no name line follows.
                if (streamReader.EndOfStream)
                {
                    _logger.Info($"No {keyToSearch} found in objzf archive");
                    return null;
                }
                // A name line shorter than six characters makes Substring throw, and the callers
                // make this call outside their try blocks.
                return Path.GetFileName(streamReader.ReadLine().Substring("Value ".Length));
            }
        }
    }
}
