/*
 * Splits a printer config file into bracketed sections, then for the SystemLog, Messages and
 * Foxrun sections in that order sanitizes the lines past each stored watermark, writes them to a
 * temp file and moves that watermark forward. Parse owns the flow: ReadSections builds a
 * case-insensitive map of section lines, and Sanitize and Collect turn one section into a file
 * plus a new watermark. The caller's FDMWatermarks object is updated in place.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PrinterDriverFDM.Facade;
using PrinterDriverFDM.LogSanitizer;
using PrinterDriverFDM.PrinterLogParser;
using PrinterService;

namespace PrinterDriverFDM.PrinterConfig
{
    /// <summary>
    /// Takes the system log, messages and foxrun sections out of a printer's config file. A section
    /// starts at a line "[SystemLog]", "[Messages]" or "[Foxrun]" and runs to the next "[...]" line.
    /// Each section's lines past its watermark are sanitized like job log lines and written to a file
    /// of their own; the section's watermark then moves to its last line.
    /// </summary>
    public class FdmPrinterConfigParser : IFdmPrinterConfigParser
    {
        private readonly IFilesystem _filesystem;

        public FdmPrinterConfigParser(IFilesystem filesystem)
        {
            _filesystem = filesystem;
        }

        public IEnumerable<SanitizedPrinterFile> Parse(string configFile, FDMWatermarks watermarks)
        {
            var sections = ReadSections(configFile);
            var result = new List<SanitizedPrinterFile>();

            // Each section is handled on its own, so one section with nothing new doesn't hold
            // back the others' watermarks.
            var file = Sanitize(sections, "SystemLog", watermarks.SystemLogWatermark, out var systemLogWatermark);
            watermarks.SystemLogWatermark = systemLogWatermark;
            if (file != null) result.Add(file);

            file = Sanitize(sections, "Messages", watermarks.MessagesWatermark, out var messagesWatermark);
            watermarks.MessagesWatermark = messagesWatermark;
            if (file != null) result.Add(file);

            file = Sanitize(sections, "Foxrun", watermarks.FoxrunWatermark, out var foxrunWatermark);
            watermarks.FoxrunWatermark = foxrunWatermark;
            if (file != null) result.Add(file);

            return result;
        }

        private Dictionary<string, List<string>> ReadSections(string configFile)
        {
            // Header names match regardless of case, and a repeated header replaces the earlier
            // section's lines.
            var sections = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
            List<string> current = null;
            using (var reader = new StreamReader(_filesystem.OpenFileStream(configFile, FileMode.Open)))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    var trimmed = line.Trim();
                    if (trimmed.StartsWith("[") && trimmed.EndsWith("]"))
                    {
                        current = new List<string>();
                        // Only the header line is trimmed; body lines are stored as read.
                        sections[trimmed.Substring(1, trimmed.Length - 2)] = current;
                    }
                    else
                    {
                        // Lines before the first header belong to no section and are dropped.
                        current?.Add(line);
                    }
                }
            }
            return sections;
        }

        /// <summary>
        /// Null when the section has no line past its watermark; the watermark then stays.
        /// </summary>
        private SanitizedPrinterFile Sanitize(Dictionary<string, List<string>> sections, string section, string watermark, out string newWatermark)
        {
            newWatermark = watermark;
            if (!sections.TryGetValue(section, out var lines))
            {
                return null;
            }

            // A missing or unparseable watermark falls back to Zero.
            if (!WaterMark.TryParse(watermark, out var inWatermark))
            {
                inWatermark = WaterMark.Zero;
            }

            var sanitized = new List<string>();
            uint first = 0, last = 0;
            try
            {
                // Collect resets first but not last; last is read only when lines were collected,
                // and then it holds the last of them.
                Collect(lines, inWatermark, sanitized, ref first, ref last);
            }
            catch (WaterMarkMismatchException)
            {
                // Partial output from the failed pass is discarded before the whole section is
                // collected again from Zero.
                sanitized.Clear();
                Collect(lines, WaterMark.Zero, sanitized, ref first, ref last);
            }

            if (sanitized.Count == 0)
            {
                return null;
            }

            // A new GUID gives each call its own temp file, named after the lowercased section.
            var path = Path.GetTempPath() + Guid.NewGuid() + ".sanitized." + section.ToLowerInvariant();
            using (var writer = _filesystem.OpenWriteStream(path))
            {
                sanitized.ForEach(writer.WriteLine);
            }

            // The watermark is built from sanitized text, the same form Collect verifies against.
            newWatermark = WaterMark.Create(sanitized[sanitized.Count - 1], last).ToString();
            return new SanitizedPrinterFile { Type = "FDM." + section, Path = path, RangeStart = first, RangeEnd = last };
        }

        private static void Collect(List<string> lines, WaterMark watermark, List<string> sanitized, ref uint first, ref uint last)
        {
            first = 0;
            // Line numbers are 1-based.
            for (uint lineNumber = 1; lineNumber <= lines.Count; lineNumber++)
            {
                // Lines are sanitized before VerifyLine, so verification and the stored watermark
                // both see sanitized text.
                var line = FDMSanitizerUtils.SanitizeJobName(FDMSanitizerUtils.SanitizeOwnerName(lines[(int)lineNumber - 1], false), false);
                // Every line is verified, including those before the fresh range.
                watermark.VerifyLine(line, lineNumber);
                if (!watermark.IsFreshLine(lineNumber))
                {
                    continue;
                }

                if (first == 0) first = lineNumber;
                last = lineNumber;
                sanitized.Add(line);
            }
        }
    }
}
