/*
 * Gives string forms of several option enums and defines an exception for printer types that are
 * not installed.
 */
using System;
using NLog;
using Telnedex.Model;

namespace Telnedex
{
    public static class PerforateTypeOptionsExtensions
    {
        /// <summary>
        /// nameof yields the member identifier, the same string Value returns for PerfNone, so the
        /// default compares equal to that Value result.
        /// </summary>
        public const string PERFORATE_DEFAULT = nameof(PerforateTypeOptions.PerfNone);

        public static string Value(this PerforateTypeOptions type) => Enum.GetName(typeof(PerforateTypeOptions), type);

    }

    public static class AdaptiveSliceOptionsExtensions
    {
        public const string ADAPTIVE_SLICE_DEFAULT = nameof(AdaptiveSliceOptions.constant);

        public static string Value(this AdaptiveSliceOptions type) => Enum.GetName(typeof(AdaptiveSliceOptions), type);
    }

    public static class PartInteriorStylesExtensions
    {
        public static string Value(this PartInteriorStyles type) => Enum.GetName(typeof(PartInteriorStyles), type);
    }

    public class NotInstalledPrinterType : ArgumentException
    {
        public NotInstalledPrinterType(PrinterType type) : this(type, "Not installed printer type: ")
        {
        }

        /// <summary>
        /// The enum is appended through its ToString, giving the message prefix followed by the
        /// member name.
        /// </summary>
        public NotInstalledPrinterType(PrinterType type, string msg) : base(msg + type)
        {
        }
    }
}
