/*
 * Rewrites one job log line so that identifying values are hidden. Owner, job name, queue entries
 * and pack item names are replaced by hashes, and the comment is emptied. Each step first checks
 * whether the line starts with one of its command names, and returns any other line unchanged.
 * SanitizeJobLogLine chains the steps in this order: owner, name, comment, queue, pack. Each step
 * receives the previous step's output.
 */
using PrinterDriverFDM.PrinterLogParser;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace PrinterDriverFDM.LogSanitizer
{
    public class FDMSanitizerUtils
    {
        // This class hashes the following commands: $owner; $name; $comment; $queue; $pack

        private static readonly string[] CommandsWithOwnerName = { "$jobStartCmd", "$jobBuildStartCmd", "$jobBuildDoneCmd", "$jobDoneCmd", "$queueCmd", "$userResumeCmd" };

        private static readonly string[] CommandsWithJobName = { "$jobStartCmd", "$jobBuildStartCmd", "$jobBuildDoneCmd", "$jobDoneCmd", "$queueCmd", "$userResumeCmd" };

        private static readonly string[] CommandsWithQueueItems = { "$queueCmd" };

        private static readonly string[] CommandsWithPackList = { "$jobStartCmd" };

        private static readonly string[] CommandsWithComment = { "$jobStartCmd" };

        public static string SanitizeJobLogLine(string line)
        {
            return SanitizePackListItems(SanitizeQueueItems(SanitizeComment(SanitizeJobName(SanitizeOwnerName(line)))));
        }

        public static string SanitizeOwnerName(string line, bool verifyCommand = true)
        {
            if (verifyCommand && !CommandsWithOwnerName.Any(line.StartsWith))
            {
                return line;
            }
            // A value is one of three forms: a lazily matched run of non-space tokens, a brace
            // group (the class subtraction allows any character but a closing brace), or a
            // double-quoted string on one line. The leading \s* takes the whitespace before the
            // flag, so any replacement must supply its own leading space.
            const string ownerRegex = @"\s*(-owner|owner:)\s(?<owner>(\b\S+\b)+?|\{[.\S\n\s-[\}]]*?\}|\""[^\n]*?\"")";
            return ParserUtils.ParseReplaceValue(line, ownerRegex, "owner");
        }

        public static string SanitizeJobName(string line, bool verifyCommand = true)
        {
            if (verifyCommand && !CommandsWithJobName.Any(line.StartsWith))
            {
                return line;
            }
            const string jobNameRegex = @"\s*-name\s(?<name>(\b\S+\b)+?|\{[.\S\n\s-[\}]]*?\}|\""[^\n]*?\"")";
            // The name is read from the first match only. Regex.Replace then rewrites every match
            // with that one hash, as " -name {hash}".
            var nameVal = ParserUtils.ParseStringValue(line, jobNameRegex, "name");
            return Regex.Replace(line, jobNameRegex, $@" -name {{{GetSha1Base64Value(nameVal)}}}");
        }

        private static string SanitizeComment(string line)
        {
            if (!CommandsWithComment.Any(line.StartsWith))
            {
                return line;
            }
            const string jobCommentRegex = @"\s*-comment\s(?<comment>(\b\S+\b)+?|\{[.\S\n\s-[\}]]*?\}|\""[^\n]*?\"")";
            // The comment text is dropped rather than hashed, leaving " -comment {}".
            return Regex.Replace(line, jobCommentRegex, " -comment {}");
        }

        private static string SanitizeQueueItems(string line)
        {
            if (!CommandsWithQueueItems.Any(line.StartsWith))
            {
                return line;
            }
            const string queueListRegex = @"\s*-queue\s(?<queue>(\b\S+\b)+?|\{[.\S\n\s-[\}]]*?\}|\""[^\n]*?\"")";
            var queueList = ParserUtils.ParseStringValue(line, queueListRegex, "queue");
            // Split() with no arguments breaks on whitespace. Each piece is hashed separately and
            // the pieces are rejoined with single spaces, so the queue keeps its number of
            // entries.
            var shaQueueValues = queueList.Split().Select(GetSha1Base64Value).ToArray();
            var combinedShaValues = string.Join(" ", shaQueueValues);

            return Regex.Replace(line, queueListRegex, $" -queue {{{combinedShaValues}}}");
        }

        private static string SanitizePackListItems(string line)
        {
            if (!CommandsWithPackList.Any(line.StartsWith))
            {
                return line;
            }
            const string packListRegex = @"\s*-pack\s(?<pack>(\b\S+\b)+?|\{[.\S\n\s-[\}]]*?\}|\""[^\n]*?\"")";
            // Empty entries are removed, so "a,,b" gives two items and no hash of an empty string.
            var packListValue = ParserUtils.ParseStringValue(line, packListRegex, "pack").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            // Because .+ is greedy, the count is the digits after the last asterisk. For example,
            // "red*x*3" gives the item "red*x" and the count "3".
            const string packListContentRegex = @"(?<packListItem>.+)\*(?<count>\d+)";

            var shaPackListValues = packListValue.ToArray().Select(packListItem =>
            {
                // The two tower names stay readable. Every other item is hashed.
                if (packListItem.Equals("sacTower") || packListItem.Equals("purgeTower"))
                {
                    return packListItem; //Ignore filling packs
                }
                var packListItemValue = ParserUtils.ParseStringValue(packListItem, packListContentRegex, "packListItem");
                var packListItemCount = ParserUtils.ParseStringValue(packListItem, packListContentRegex, "count");
                var shaPackListItemValue = GetSha1Base64Value(packListItemValue);
                // "abs*2" becomes hash("abs") + "*2". When the count comes back empty, only the
                // hash is written.
                return string.IsNullOrEmpty(packListItemCount) ? shaPackListItemValue : shaPackListItemValue + $"*{packListItemCount}";
            }).ToArray();
            var combinedShaValues = string.Join(",", shaPackListValues);
            return Regex.Replace(line, packListRegex, $" -pack {{{combinedShaValues}}}");
        }

        /// <summary>
        /// Every hashed field passes through this one helper, so changing it changes the output of
        /// all the sanitizing steps.
        /// </summary>
        public static string GetSha1Base64Value(string value) => Sha1Util.Hash(value);
    }
}
