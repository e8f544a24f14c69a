/*
 * Turns a printer's raw job log and status file into parsed data files, using the ModelServerTypes
 * MSTrace parser in a folder per printer under config.PrinterLogFilesDirectory. ParsePrinterLog
 * first makes sure that folder holds a DebugA.dat configuration file. It then runs the parser,
 * combines the output when a known output file appeared, and returns the folder's files.
 * CleanupLogs deletes those files but keeps DebugA.dat, so the configuration survives between
 * runs. File access goes through the injected IFileSystem, except in ParsedNewContent, which reads
 * the real disk.
 */
using ModelServerTypes;
using GathererRefactor.Configuration;
using GathererRefactor.Models;
using log4net;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Linq;
using System.Collections.Generic;
using System.IO.Abstractions;

namespace Gatherer
{
    public class MSTraceClient
    {
        private readonly ILog log = LogManager.GetLogger(typeof(MSTraceClient));
        /// <summary>
        /// The per-printer configuration file; CleanupLogs always skips it, whatever its letter
        /// case.
        /// </summary>
        private const string PRINTER_CONFIG_FILE = "DebugA.dat";
        /// <summary>
        /// Names of the parser's output files; finding any one of them in the folder counts as
        /// newly parsed content.
        /// </summary>
        private List<string> LOG_FILE_NAMES = new List<string>() { "Debug6.dat", "Debug7.dat", "Debug8.dat", "Debug9.dat", "Debug11.dat" };

        private IConfig config;
        private IFileSystem fileSystem;

        /// <summary>
        /// Uses the real file system.
        /// </summary>
        public MSTraceClient(IConfig config) : this(config, new FileSystem())
        {
        }

        public MSTraceClient(IConfig config, IFileSystem iFile)
        {
            this.config = config;
            fileSystem = iFile;
        }


        /// <summary>
        /// printer.Id names the folder. printer.Properties must contain gender_type whenever the
        /// configuration file has to be created. The returned array is empty when the folder holds
        /// only one file.
        /// </summary>
        public virtual string[] ParsePrinterLog(GathererPrinter printer, string printerLogPath, string printerStatusPath)
        {
            log.Info("Parsing printer data files: " + printerLogPath);

            string printerLogFolder = GetPrinterLogFolder(printer.Id);

            PreparePrinterConfiguration(printerLogFolder, printer);

            RunMsTrace(printer.Id, printerLogFolder, printerLogPath, printerStatusPath);

            return GetLogFiles(printerLogFolder);
        }

        /// <summary>
        /// Deletes every given path except the configuration file and logs each deletion.
        /// </summary>
        public virtual void CleanupLogs(string[] logFiles)
        {
            foreach (string file in logFiles)
            {
                if (IsConfigFile(file))
                {
                    continue;
                }

                fileSystem.File.Delete(file);

                log.Info("Deleted: " + file);
            }
        }

        /// <summary>
        /// Deletes the parser output for one printer. When the folder holds only one file,
        /// GetLogFiles returns nothing and nothing is deleted.
        /// </summary>
        public void CleanupLogs(string printerId)
        {
            string printerLogFolder = GetPrinterLogFolder(printerId);
            string[] logFiles = GetLogFiles(printerLogFolder);

            CleanupLogs(logFiles);
        }

        /// <summary>
        /// Writes the file only when it is missing, so an existing configuration is never
        /// overwritten. The content is eight pipe-separated fields: id, serial, gender type and IP
        /// address, followed by 0|0|0|False. The path is returned in both cases.
        /// </summary>
        public string PreparePrinterConfiguration(string printerLogFolder, GathererPrinter printer)
        {
            string printerConfigFilePath = fileSystem.Path.Combine(printerLogFolder, PRINTER_CONFIG_FILE);

            if (!fileSystem.File.Exists(printerConfigFilePath))
            {
                string genderType = printer.Properties["gender_type"];
                string printerConfig = string.Join("|", new string[] { printer.Id, printer.SerialNumber, genderType, printer.IpAddress, "0", "0", "0", "False" });

                fileSystem.Directory.CreateDirectory(printerLogFolder);
                fileSystem.File.WriteAllText(printerConfigFilePath, printerConfig);

                log.Info("Created missing printer configuration file: " + printerConfigFilePath);
            }

            return printerConfigFilePath;
        }

        private string[] GetLogFiles(string printerLogFolder)
        {
            // Directory.GetFiles lists only the files directly in the folder, not those in
            // subfolders.
            string[] files = fileSystem.Directory.GetFiles(printerLogFolder);

            // if there's only one file its not a log file
            return files.Length > 1 ? files : new string[0];
        }

        private string GetPrinterLogFolder(string printerId)
        {
            return fileSystem.Path.Combine(config.PrinterLogFilesDirectory, printerId);
        }

        /// <summary>
        /// Calls the parser in a fixed order: read the modeler list from the folder, parse the job
        /// log, then parse the status file. Only after that is the folder checked for output, which
        /// decides between combining it and cleaning it up.
        /// </summary>
        private void RunMsTrace(string printerId, string printerLogFolder, string printerLogPath, string printerStatusPath)
        {
            log.Info("Started MSTrace data files parsing in " + printerLogFolder);

            log.Info("Reading printer configuration file");
            ModelServerTypes.PHModelerFile.ReadPhoneHomeModelerList(printerLogFolder);

            // Job log
            log.Info("Parsing log file: " + printerLogPath);
            ModelServerTypes.MSTrace.ParseJobLog(printerId, printerLogFolder, printerLogPath);

            // Status file
            log.Info("Parsing status file: " + printerStatusPath);
            ModelServerTypes.MSTrace.ParseStatusFile(printerId, printerLogFolder, printerStatusPath);

            // Without any known output file there is nothing to combine, so the folder is cleaned
            // up except for DebugA.dat.
            if (ParsedNewContent(printerLogFolder))
            {
                CombineLogFiles(printerLogFolder);
            }
            else
            {
                log.Info("No new jobs were parsed.");
                //Still need to cleanup the log files because mstrace would rewrite those log files in every execution. 
                CleanupLogs(printerId);
            }

            log.Info($"\"{printerLogFolder}\\DebugA.dat\" was updated");
        }

        /// <summary>
        /// Returns true as soon as any file in the folder matches a name in LOG_FILE_NAMES.
        /// List.Contains compares strings ordinally, so the match is case-sensitive: debug7.dat
        /// would not count.
        /// </summary>
        public bool ParsedNewContent(string printerLogFolder)
        {
            foreach (string file in System.IO.Directory.EnumerateFiles(printerLogFolder))
            {
                if (LOG_FILE_NAMES.Contains(Path.GetFileName(file)))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Calls MSTrace.DbgInit on the folder with fixed values: zero thresholds and versions,
        /// overwrite off, and an empty string argument.
        /// </summary>
        private void CombineLogFiles(string printerLogFolder)
        {
            log.Info("Finished log parsing");
            log.Info($"Output was written to \"{printerLogFolder}\\Debug7.dat\" and \"{printerLogFolder}\\Debug9.Dat\" and {printerLogFolder}\\Debug6.Dat\"");

            log.Info($"Combining files in {printerLogFolder}");
            float thresh = 0f;
            float minp = 0f;
            bool overwrite = false;
            int major = 0;
            int minor = 0;

            MSTrace.DbgInit(Assembly.GetExecutingAssembly(),
                thresh, minp, printerLogFolder, overwrite,
                major, minor, "", false);

            log.Info("... combined");
        }

        private bool IsConfigFile(string filePath)
        {
            // The comparison ignores letter case, so debuga.dat and DEBUGA.DAT both match.
            return this.fileSystem.Path.GetFileName(filePath).ToLower().Equals(PRINTER_CONFIG_FILE.ToLower());
        }

        /// <summary>
        /// Reads the file version resource of ModelServerTypes.dll in the application's base
        /// directory, not the version of this assembly.
        /// </summary>
        public string GetParserVersion()
        {
            // Use ModelServerTypes.dll version to be the proxy for Gatherer logic installer
            return FileVersionInfo.GetVersionInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ModelServerTypes.dll")).FileVersion;
        }
    }
}
