/*
 * Turns a printer's reported type, config format and segment into a display model name. Types
 * other than Origin One pass straight through, while Origin One is resolved by looking up the
 * parts of its format string in a fixed table. A missing type or format, a malformed format or an
 * unmatched one falls back to the table's "50" / "3840x2160" entry. A Dental segment, matched
 * case-insensitively, appends " Dental" to whichever name is chosen.
 */
using System.Collections.Generic;
using PrinterDriverORIGIN.Models;

namespace PrinterDriverORIGIN
{
    public class OriginPrinterModelFactory
    {
        /// <summary>
        /// The outer key is the third dash-separated part of the format, and the inner key is the
        /// first two parts joined by x.
        /// </summary>
        private static readonly Dictionary<string, Dictionary<string, string>> _printers =
            new Dictionary<string, Dictionary<string, string>>()
            {
                {
                    "100", new Dictionary<string, string>
                    {
                        { "1920x1080", "Origin One" }
                    }
                },
                {
                    "75", new Dictionary<string, string>
                    {
                        { "1920x1080", "MDK75" }
                    }
                },
                {
                    "65", new Dictionary<string, string>
                    {
                        { "1231x693", "MDK65" }
                    }
                },
                {
                    "50", new Dictionary<string, string>
                    {
                        { "3840x2160", "Origin One" },
                        { "1600x1040", "MDK50" }
                    }
                }
            };

        private class Segment
        {
            public static string All
            {
                get { return "All"; }
            }

            public static string Dental
            {
                get { return "Dental"; }
            }

            public static string Industrial
            {
                get { return "Industrial"; }
            }
        }


        public static string GetModel(OriginPrinterModel printer)
        {
            // The null-conditional checks also send a missing Config or PrinterType to the
            // default.
            if(string.IsNullOrWhiteSpace(printer.Config?.Format) || string.IsNullOrWhiteSpace(printer.PrinterType?.Model))
            {
                return GetDefaultModel(printer.Segment);
            }

            if (printer.PrinterType.Model == "Origin One")
            {
                return GetPrinterModelByResolution(printer);
            }

            return GetModelWithSegment(printer.PrinterType.Model, printer.Segment);
        }


        private static string GetPrinterModelByResolution(OriginPrinterModel printer)
        {
            // For example, "1920-1080-75" gives the keys "75" and "1920x1080", which yields MDK75.
            var resolutionArray = printer.Config.Format.Split('-');
            // Any other part count, such as a format with an extra dash, drops to the default.
            if(resolutionArray.Length != 3)
            {
                return GetDefaultModel(printer.Segment);
            }

            var widthPixels = resolutionArray[0];
            var heightPixels = resolutionArray[1];
            var pixelSize = resolutionArray[2];

            var resolutionWidthHeight = widthPixels + "x" + heightPixels;

            // Both keys must match: "1920-1080-50" finds "50" but not that size, so it falls back
            // to the default.
            if(_printers.ContainsKey(pixelSize) && _printers[pixelSize].ContainsKey(resolutionWidthHeight))
            {
                return GetModelWithSegment(_printers[pixelSize][resolutionWidthHeight], printer.Segment);
            }

            return GetDefaultModel(printer.Segment);
        }


        private static string GetDefaultModel(string segment)
        {
            return GetModelWithSegment(_printers["50"]["3840x2160"], segment);
        }

        private static string GetModelWithSegment(string model, string segment)
        {
            if(string.IsNullOrWhiteSpace(segment))
            {
                return model;
            }

            // The match ignores case, so MDK50 with segment "dental" gives "MDK50 Dental", while
            // any other segment leaves the name unchanged.
            if (segment.ToLower().Equals(Segment.Dental.ToLower()))
            {
                return model + " " + Segment.Dental;
            }
            return model;
        }
    }
}
