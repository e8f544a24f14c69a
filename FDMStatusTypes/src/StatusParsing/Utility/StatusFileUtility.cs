/*
 * Helpers for reading raw printer status: pulling the modeler type out of the raw text, patching
 * support tip names, setting out-of-material warnings on a job, and parsing or formatting dates
 * and durations. PrinterTypeFromRawStatus reads lines lazily and stops at the first line that
 * yields a type, returning "?" when none does. The remaining methods are independent conversions
 * with no shared state.
 */
using System;
using System.Collections.Generic;
using FDMStatusTypes.FileIO;

namespace FDMStatusTypes.StatusParsing.Utility
{
    public class StatusFileUtility
    {
        private const string QUOTE = "\"";

        public static string PrinterTypeFromRawStatus(IInputFile rawStatusFile)
        {
            string printerType = "?";
            var versionKey = "-modelerType";
            var key = "modelerType=";
            // Reads the file as UTF-8 through FileUtils, opening the stream only when the loop
            // starts.
            IEnumerable<string> statusLines = FileUtils.ReadLines(rawStatusFile.CreateInputStream);
            bool typeFound = false;
            foreach (string line in statusLines)
            {
                // The last space-separated token on a "-modelerType" line is taken as the type,
                // and the loop then ends after this line.
                if (line.Contains(versionKey))
                {
                    string[] values = line.Trim().Split(' ');
                    printerType = values[values.Length - 1];
                    typeFound = true;
                }

                // Splits the line on single spaces and takes the token after the one holding the
                // key, or the key token itself when nothing follows. E.g. `modelerType= "fox"`
                // gives "fox" once the quotes are trimmed. For `modelerType="fox" version="9"` the
                // next token still holds a quote, so the code falls back to the key token and
                // keeps the text after its last '=', again giving fox.
                if (line.Contains(key))
                {
                    // 8.7 changes here
                    string[] values = line.Trim().Split(' ');
                    int keyLoc = 0;
                    for (int i = 0; i <= values.Length; i++)
                    {
                        if (values[i].Contains(key))
                        {
                            keyLoc = i + 1;
                            break;
                        }
                    }
                    printerType = keyLoc < values.Length ? values[keyLoc] : values[keyLoc - 1];
                    typeFound = true;

                    // some version of 8.7 doesn't have spaces between modelerType and Version, so process for that
                    // style too - we're looking for modelerType=                 
                    if (printerType.StartsWith(QUOTE))
                    {
                        if (printerType.EndsWith(QUOTE))
                        {
                            printerType = printerType.TrimStart(QUOTE[0]).TrimEnd(QUOTE[0]);
                        }
                    }
                    if (printerType.Contains(QUOTE))
                    {
                        printerType = values[keyLoc - 1];
                        printerType = printerType.Substring(printerType.LastIndexOf("=") + 1);
                        // Removes every quote and backslash, not just the outer ones.
                        printerType = printerType.Replace("\"", "").Replace(@"\", "");
                    }
                    return printerType.TrimStart(QUOTE[0]).TrimEnd(QUOTE[0]);
                }

                if (typeFound)
                {
                    break;
                }
            }
            return printerType.TrimStart(QUOTE[0]).TrimEnd(QUOTE[0]);
        }

        // This method handles the VT2/MC360L issue where the s suffix is dropped for vt2s by the twin.  We need to manually fix the
        // tips accordingly in the SPDQ.
        public static string FixSupportTipName(string supportTip, string supportMaterial, PrinterTypes printerType)
        {
            var materialResult = supportTip;
            // Only three-character tips on vt2l, vt2s, f900 or lffs printers get the material
            // suffix; e.g. a tip "T12" with material "SR-100" becomes "T12SR100", and an unlisted
            // material leaves the tip unchanged.
            if (supportTip.Length == 3) // There was an "s" in XML - c#'s XML parser drops it.
            {
                if (printerType == PrinterTypes.vt2l || printerType == PrinterTypes.vt2s || printerType == PrinterTypes.f900 || printerType == PrinterTypes.lffs)
                {
                    // Matching ignores case, so "SR30" and "sr30" are treated alike.
                    switch (supportMaterial.ToLowerInvariant())
                    {
                        case "sr20": materialResult = materialResult + "SR20";
                            break;
                        case "sr30": materialResult = materialResult + "SR30";
                            break;
                        case "sr-90": materialResult = materialResult + "SR90";
                            break;
                        case "sr-100": materialResult = materialResult + "SR100";
                            break;
                        case "sr-110": materialResult = materialResult + "SR110";
                            break;
                        default:
                            break;
                    }
                }
            }
            return materialResult;
        }
        
        public static void SetJobWarnings(JobItem jobItem, PrinterStatusItem psi, double modelMaterialRequired, double supportMaterialRequired)
        {
            // The warning is cleared when the active cassette alone covers the job, or when all
            // cassettes together cover it and their material matches. E.g. with 50 required, 30
            // active and 80 total, the warning stays off only if the cassettes match.
            if (psi.ActiveModelMaterialRemaining >= modelMaterialRequired)
            {
                jobItem.ModelOOMWarning = false;
            }
            else if ((psi.ModelMaterialRemaining >= modelMaterialRequired) && (psi.ModelCassettesMaterialMatch))
            {
                jobItem.ModelOOMWarning = false;
            }
            else
            {
                jobItem.ModelOOMWarning = true;
            }

            if (psi.ActiveSupportMaterialRemaining >= supportMaterialRequired)
            {
                jobItem.SupportOOMWarning = false;
            }
            else if ((psi.SupportMaterialRemaining >= supportMaterialRequired) && (psi.SupportCassettesMaterialMatch))
            {
                jobItem.SupportOOMWarning = false;
            }
            else
            {
                jobItem.SupportOOMWarning = true;
            }
            jobItem.ModelWillAutoChangeover = psi.WillModelAutoChangeover(modelMaterialRequired);
            jobItem.SupportWillAutoChangeover = psi.WillSupportAutoChangeover(supportMaterialRequired);
            // A next-cart warning needs both a shortfall and an expected auto changeover.
            jobItem.ModelOOMNextCartWarning = jobItem.ModelOOMWarning && jobItem.ModelWillAutoChangeover;
            jobItem.SupportOOMNextCartWarning = jobItem.SupportOOMWarning && jobItem.SupportWillAutoChangeover;
        }

        public static DateTime? GetDateTimeValue(string val)
        {
            if(val == null)
            {
                return null;
            }

            DateTime result;
            // Parsing follows the current culture's date formats; unparseable text gives null
            // rather than throwing.
            if (DateTime.TryParse(val, out result))
            {
                return result;
            }

            return null;
        }

        public static bool isBuildingState(string modelerState)
        {
            // Exact, case-sensitive state names; any other string, including a different case,
            // counts as not building.
            if (modelerState.Equals("Building") || modelerState.Equals("Pause") || modelerState.Equals("PartDone") || 
                modelerState.Equals("PendingStart") || modelerState.Equals("Auto Changeover") || modelerState.Equals("CoolDown") || modelerState.Equals("OutofMaterial"))
                return true;

            return false;
        }

        public static string ComputeHourMinString(int seconds)
        {
            string result = "";

            // Zero or negative input gives an empty string, and leftover seconds are dropped. E.g.
            // 3725 gives "1 hr 2 min" and 59 gives "0 min".
            if (seconds > 0)
            {
                int hours = seconds/3600;
                int minutes = (seconds - (hours*3600))/60;
                if (hours <= 0)
                {
                    result = string.Format("{0} min", minutes);
                }
                else
                {
                    result = string.Format("{0} hr {1} min", hours, minutes);
                }
            }
            return result;
        }

        public static int ParseTimeDurationToInt(string duration)
        {
            int result = 0;
            // A plain integer is taken as seconds. Otherwise "h:m" is converted to seconds, e.g.
            // "2:30" gives 9000. Anything after a second colon is ignored, so "1:02:03" gives
            // 3720, and other text gives 0.
            if (!int.TryParse(duration, out result) && duration.IndexOf(":") >= 0)
            {
                char[] charSeparator = new char[] { ':' };
                int hour = 0;
                int minute = 0;
                if (int.TryParse(duration.Split(charSeparator)[0], out hour) &&
                    int.TryParse(duration.Split(charSeparator)[1], out minute))
                {
                    result = hour*3600 + minute*60;
                }
            }
            return result;
        }
    }
}
