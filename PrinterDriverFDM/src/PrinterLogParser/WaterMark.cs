using System;
using System.Globalization;

namespace PrinterDriverFDM.PrinterLogParser
{
    /// <summary>
    /// Marks how far a printer log was read: the 1-based number of the last line taken and a hash
    /// of that line, written as "lineNumber:hash". Lines after it are fresh; the marked line itself
    /// is checked against the hash, so a log that was replaced or rotated is noticed.
    /// </summary>
    public class WaterMark
    {
        public static readonly WaterMark Zero = new WaterMark(0, string.Empty);

        private readonly string _hash;

        private WaterMark(uint lineNumber, string hash)
        {
            LineNumber = lineNumber;
            _hash = hash;
        }

        public uint LineNumber { get; }

        public static WaterMark Create(string line, uint lineNumber)
        {
            return new WaterMark(lineNumber, HashLine(line));
        }

        /// <summary>
        /// An empty string is the watermark of a log never read (Zero).
        /// </summary>
        public static bool TryParse(string value, out WaterMark watermark)
        {
            watermark = Zero;
            if (string.IsNullOrWhiteSpace(value))
            {
                return true;
            }

            var parts = value.Split(new[] { ':' }, 2);
            if (parts.Length != 2 || !uint.TryParse(parts[0], NumberStyles.None, CultureInfo.InvariantCulture, out var lineNumber))
            {
                return false;
            }

            watermark = new WaterMark(lineNumber, parts[1]);
            return true;
        }

        public bool IsFreshLine(uint lineNumber)
        {
            return lineNumber > LineNumber;
        }

        public void VerifyLine(string line, uint lineNumber)
        {
            if (lineNumber == LineNumber && LineNumber > 0 && !string.Equals(HashLine(line), _hash, StringComparison.Ordinal))
            {
                throw new WaterMarkMismatchException($"Line {lineNumber} does not match the watermark");
            }
        }

        public override bool Equals(object obj)
        {
            return obj is WaterMark other && other.LineNumber == LineNumber && string.Equals(other._hash, _hash, StringComparison.Ordinal);
        }

        public override int GetHashCode()
        {
            return LineNumber.GetHashCode() ^ _hash.GetHashCode();
        }

        public override string ToString()
        {
            return LineNumber.ToString(CultureInfo.InvariantCulture) + ":" + _hash;
        }

        private static string HashLine(string line)
        {
            return ParserUtils.HashString(ParserUtils.FixUpJobLogLine(line));
        }
    }
}
