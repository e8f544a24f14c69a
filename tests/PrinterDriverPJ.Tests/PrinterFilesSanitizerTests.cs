/*
 * Checks that sanitizing a printer log keeps only entries dated after a watermark, given in
 * seconds since 1970, and hides job names. It covers both the plain log and the J5 family's
 * unified log. Each case writes its input into a temporary folder, runs SanitizeLogFile with an
 * output path, and reads the written file back.
 */
using System;
using System.IO;
using PrinterDriverPJ.PrinterFileSanitizer;
using Xunit;

namespace PrinterDriverPJ.Tests
{
    /// <summary>
    /// The rules the sanitized logs rest on, on log files of both families of printers.
    /// </summary>
    public class PrinterFilesSanitizerTests : IDisposable
    {
        /// <summary>
        /// Each instance gets its own folder, and xUnit builds a new instance for every test, so
        /// tests never share files; Dispose deletes the folder recursively.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "pj-sanitizer-" + Guid.NewGuid().ToString("N"));

        public PrinterFilesSanitizerTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void LogLinesBeforeTheWatermarkAreDroppedAndJobNamesAreHidden()
        {
            var log = Path.Combine(_folder, "Printer.log");
            File.WriteAllLines(log, new[]
            {
                "31/12/20 23:59:59 an old line",
                "01/01/21 08:00:00 New print job name: Secret bracket, job id: 7",
                "a line with no date",
                "02/01/21 09:30:00 printing done"
            });
            // Midnight of 1 January 2021 in Unix seconds. The first line falls one second before
            // it and is dropped, and the line with no date is dropped as well.
            var watermark = (ulong)(new DateTime(2021, 1, 1) - new DateTime(1970, 1, 1)).TotalSeconds;

            var sanitized = new PrinterFilesSanitizer().SanitizeLogFile(log, watermark, Path.Combine(_folder, "out", "Printer.log"));

            Assert.Equal(new[]
            {
                "01/01/21 08:00:00 New print job name: " + PrinterFilesSanitizer.EncryptSecretString("Secret bracket") + ", job id: 7",
                "02/01/21 09:30:00 printing done"
            }, File.ReadAllLines(sanitized.Path));
            // The range spans the kept entries. 08:00 on the watermark day is +8 h; 09:30 the next
            // day is +33 h plus 1800 s, which also shows that dates are read day first.
            Assert.Equal(watermark + 8 * 3600, sanitized.RangeStart);
            Assert.Equal(watermark + 33 * 3600 + 1800, sanitized.RangeEnd);

            // The J5 family's unified log keeps whole entries after the watermark and masks job names.
            var unified = Path.Combine(_folder, "UnifiedLog.1.txt");
            File.WriteAllLines(unified, new[]
            {
                "<1> 2020-12-31 23:00:00 000 Job name: Old part   Total slices 10",
                "<1> 2021-01-02 10:00:00 000 Job name: Secret part   Total slices 20",
                "   at a stack frame of the entry"
            });
            // With the printer name passed, the expected output masks the job name with a fixed
            // marker rather than the encrypted form. It also keeps the undated, indented line as
            // part of the kept entry above it.
            var j5 = new PrinterFilesSanitizer().SanitizeLogFile(unified, watermark, Path.Combine(_folder, "out", "UnifiedLog.1.txt"), "Brisavia J55 Prime");

            Assert.Equal(new[] { "<1> 2021-01-02 10:00:00 000 Job name: <CLASSIFIED>   Total slices 20", "   at a stack frame of the entry" }, File.ReadAllLines(j5.Path));
        }
    }
}
