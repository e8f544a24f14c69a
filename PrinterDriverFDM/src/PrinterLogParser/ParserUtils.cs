using System.Globalization;
using System.Text.RegularExpressions;
using PrinterDriverFDM.LogSanitizer;

namespace PrinterDriverFDM.PrinterLogParser
{
    /// <summary>
    /// Reads values out of printer job log lines such as
    /// "$jobStartCmd {1578335460} -id 100020 -name {part one} -owner admin -timeEst 30.25".
    /// A value is a word, a {braced} or a "quoted" text; braces and quotes are taken off.
    /// </summary>
    public static class ParserUtils
    {
        private static readonly Regex TimeRegex = new Regex(@"^\$\S+\s*\{*(?<time>\d+)\}*");
        private static readonly Regex WhiteSpaceRegex = new Regex(@"\s+");

        /// <summary>
        /// The value following "-key", or null when the line has none.
        /// </summary>
        public static string ParseStringValue(string line, string key)
        {
            return ParseStringValue(line, @"-" + Regex.Escape(key) + @"\s+(?<value>\{[^}]*\}|""[^""]*""|\S+)", "value");
        }

        /// <summary>
        /// The named group of the first match of the pattern, or null when it does not match.
        /// </summary>
        public static string ParseStringValue(string line, string regex, string group)
        {
            var match = Regex.Match(line, regex);
            if (!match.Success || !match.Groups[group].Success)
            {
                return null;
            }

            return Unwrap(match.Groups[group].Value);
        }

        public static double? ParseDoubleValue(string line, string key)
        {
            return ToDouble(ParseStringValue(line, key));
        }

        /// <summary>
        /// 0 when the value is missing or is not a number.
        /// </summary>
        public static double ParseDoubleValue(string line, string regex, string group)
        {
            return ToDouble(ParseStringValue(line, regex, group)) ?? 0;
        }

        public static ulong ParseUlongValue(string line, string regex, string group)
        {
            return ulong.TryParse(ParseStringValue(line, regex, group), NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : 0;
        }

        public static int ParseIntValue(string line, string regex, string group)
        {
            return int.TryParse(ParseStringValue(line, regex, group), NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : 0;
        }

        /// <summary>
        /// The time stamp that follows the command word, in seconds since 1970; 0 when there is none.
        /// </summary>
        public static ulong ParseTime(string line)
        {
            var match = TimeRegex.Match(line);
            return match.Success ? ulong.Parse(match.Groups["time"].Value, CultureInfo.InvariantCulture) : 0;
        }

        public static string HashString(string value)
        {
            return Sha1Util.Hash(value);
        }

        /// <summary>
        /// Runs of blanks become one space, so "jobStartCmd  {1578335460}" reads like
        /// "jobStartCmd {1578335460}".
        /// </summary>
        public static string FixUpJobLogLine(string line)
        {
            return WhiteSpaceRegex.Replace(line, " ").Trim();
        }

        /// <summary>
        /// Replaces the named group's value with {hash of the value}.
        /// </summary>
        public static string ParseReplaceValue(string line, string regex, string group)
        {
            var match = Regex.Match(line, regex);
            if (!match.Success || !match.Groups[group].Success)
            {
                return line;
            }

            var value = match.Groups[group];
            return line.Substring(0, value.Index) + "{" + HashString(Unwrap(value.Value)) + "}" + line.Substring(value.Index + value.Length);
        }

        private static double? ToDouble(string value)
        {
            return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var result) ? result : (double?)null;
        }

        private static string Unwrap(string value)
        {
            if (value.Length >= 2 && ((value[0] == '{' && value[value.Length - 1] == '}') || (value[0] == '"' && value[value.Length - 1] == '"')))
            {
                return value.Substring(1, value.Length - 2);
            }

            return value;
        }
    }
}
