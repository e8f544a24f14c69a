/*
 * Converts between StandByMode values and text: an alias table built once from lowercased enum
 * names gives case-insensitive parsing, and Map uses it to turn any casing into the canonical
 * name.
 */
using System;
using System.Collections.Generic;
using NLog;
using PrinterService.Protobuf;

namespace FDMStatusTypes
{
    public static class StandByModeExtensions
    {
        private static readonly Logger? Log = LogManager.GetLogger(" StandByMode");
        private static readonly Dictionary<string, StandByMode> Aliases = CreateAliases();

        private static Dictionary<string, StandByMode> CreateAliases()
        {
            Dictionary<string, StandByMode> dictionary = new();
            foreach (StandByMode value in Enum.GetValues(typeof(StandByMode)))
            {
                // Keys are lowercased names, so ToStandByMode must lowercase its input before the
                // lookup.
                dictionary[value.Name().ToLowerInvariant()] = value;
            }
            return dictionary;
        }

        public static string Name(this StandByMode type)
        {
            return Enum.GetName(typeof(StandByMode), type);
        }

        public static string Value(this StandByMode type)
        {
            // Returns the same enum name as Name.
            return Enum.GetName(typeof(StandByMode), type);
        }

        public static string ToPrinterModeMode(this StandByMode mode)
        {
            // Only EnergySaver and QuickStart have printer-mode strings; any other member throws
            // ArgumentException.
            return mode switch
            {
                StandByMode.EnergySaver => "energySaver",
                StandByMode.QuickStart => "quickStart",
                _ => throw new ArgumentException("Unsupported argument: " + mode),
            };
        }

        public static StandByMode? ToStandByMode(this string? standByMode)
        {
            // Null or empty input returns null without logging; only unrecognized non-empty text
            // is logged as an error.
            if (string.IsNullOrEmpty(standByMode))
                return null;
            if (Aliases.TryGetValue(standByMode.ToLowerInvariant(), out var value))
            {
                return value;
            }
            Log.Error("Discovered unknown standByMode:" + standByMode);
            return null;
        }

        public static string? Map(string? standByMode)
        {
            // For example "quickstart" becomes "QuickStart"; unknown or empty input yields null.
            return ToStandByMode(standByMode)?.Value();
        }
    }

}
