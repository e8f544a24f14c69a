/*
 * Turns single command strings from a modeler system log into pipe-separated records and keeps
 * per-command counters for a ModelerSystemInfo. FilamentLoadCmd, FilamentUnloadCmd,
 * ChangeSystemTimeCmd, WarningCmd and ErrorCmd each find a numeric timestamp with a regex, and go
 * on only when PastHWM accepts it for the caller's jobLogHWM. They then pull optional flag values
 * and build a record only when PossibleSerialNumber accepts SN_orig; in every other case they
 * return an empty string. Each record starts with SN_stored, an empty field, the timestamp and a
 * type word, and SN_stored is filled only by the SN_orig setter, so that setter must run first.
 * The void Cmd and Str methods only bump counters that the properties at the end expose.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Diagnostics;

namespace ModelServerTypes
{
    // ********************************************************************
    public partial class MSTrace
    {
        // ===================================================================
        public partial class ModelerSystemInfo
        {
            // -------------------------------------------------------------------
            // -------------------------------------------------------------------
            public string FilamentLoadCmd(string filamentCmdStr, string modelerType, long jobLogHWM)
            {
                // The call is counted before any parsing, so the tally includes strings that fail
                // the timestamp match, that PastHWM rejects, that fail the serial check or that
                // throw.
                _filamentLoadCmds++;
                
                // Stays empty unless every check below passes. A non-matching string, a rejected
                // timestamp, a rejected serial and an exception all return the same empty string,
                // so callers can't tell them apart from the return value alone.
                string result = "";
                // Every Regex.Match below has a 100 ms timeout. A RegexMatchTimeoutException lands
                // in the catch at the end and discards the whole record, even when only an
                // optional field timed out.
                try
                {
                    // Braces around the time are optional, so both filamentLoadCmd 1234 and
                    // filamentLoadCmd {1234} give 1234. The pattern is searched anywhere in the
                    // string and is not anchored at its start.
                    string timeExpr = @"filamentLoadCmd\s*\{*(?<filamentCmdTime>\d+)\}*\s*";
                    Match m = Regex.Match(filamentCmdStr, timeExpr, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (m.Success)
                    {
                        // The captured digits stay a string: the same text goes to PastHWM and
                        // into the record, so leading zeros are kept.
                        string filamentCmdTime = m.Groups["filamentCmdTime"].Value;
                        // Only a timestamp that PastHWM accepts for jobLogHWM leads to a record. A
                        // rejected timestamp returns an empty string and is not logged.
                        if (PastHWM(filamentCmdTime, jobLogHWM))
                        {
                            // The name may contain one space followed by an optional H and R, so
                            // -name {ABS HR} followed by whitespace captures ABS HR. The pattern
                            // ends in a required \s, so a bare -name value at the very end of the
                            // string yields an empty nameText.
                            string nameExpr = @"-name\s*\{*(?<nameText>\S*\s?H?R?)\}*\s";
                            string nameText = "";
                            m = Regex.Match(filamentCmdStr, nameExpr, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                            if (m.Success)
                            {
                                // Text fields go through TrimJobInfo before use. Numeric fields
                                // such as amount and head serial are kept exactly as captured.
                                nameText = TrimJobInfo(m.Groups["nameText"].Value);
                            }

                            // Every part of the amount pattern is optional. A flag followed by
                            // non-numeric text still matches, with an empty amountText, while
                            // -amount -12.5 gives -12.5.
                            string amountExpr = @"-amount\s*(?<amountText>-?\d*\.?\d*)\s*";
                            string amountText = "";
                            m = Regex.Match(filamentCmdStr, amountExpr, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                            if (m.Success)
                            {
                                amountText = m.Groups["amountText"].Value;
                            }

                            string numExpr = @"-number\s*(?<numText>\d)\s*";
                            string numText = "";
                            m = Regex.Match(filamentCmdStr, numExpr, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                            if (m.Success)
                            {
                                numText = m.Groups["numText"].Value;
                            }

                            // -previous has the same shape as -name: one inner space with an
                            // optional H and R suffix, and required whitespace after the value.
                            string previousExpr = @"-previous\s*\{*(?<previousText>\S*\s?H?R?)\}*\s";
                            string previousText = "";
                            m = Regex.Match(filamentCmdStr, previousExpr, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                            if (m.Success)
                            {
                                previousText = TrimJobInfo(m.Groups["previousText"].Value);
                            }

                            // Uses the same optional sign, digits and decimal point as -amount, so
                            // a head serial that doesn't start with a digit, a minus or a point
                            // gives an empty field rather than its text.
                            string headSerialNumberExpr = @"-headSerialNumber\s*(?<headSerialNumberText>-?\d*\.?\d*)\s*";
                            string headSerialNumberText = "";
                            m = Regex.Match(filamentCmdStr, headSerialNumberExpr, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                            if (m.Success)
                            {
                                headSerialNumberText = m.Groups["headSerialNumberText"].Value;
                            }

                            string snExpr = "";
                            // The modeler type is lower-cased before the prefix test against
                            // DoradoModelerType. A matching prefix reads the spool serial from
                            // -spoolSerialNumber, and any other type reads it from -serial.
                            if (modelerType.ToLower().StartsWith(DoradoModelerType))
                            {
                                snExpr = @"-spoolSerialNumber\s*(?<snText>\S+)\s*";
                            }
                            else
                            {
                                // The match is case-sensitive, so -serial does not hit
                                // -headSerialNumber, -extruderSerial or -hotEndSerial, whose S is
                                // upper-case.
                                snExpr = @"-serial\s*(?<snText>\S+)\s*";
                            }

                            string snText = "";
                            // When the flag is absent, snText stays empty and Encrypt is not
                            // called. The field is then blank rather than an encrypted empty
                            // string.
                            m = Regex.Match(filamentCmdStr, snExpr, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                            if (m.Success)
                            {
                                snText = m.Groups["snText"].Value;
                                // Only the spool serial goes through MSTrace.Encrypt, the same
                                // call the SN_orig setter uses for the printer serial. Extruder
                                // and hot-end serials below are only passed through TrimJobInfo,
                                // and the head serial is kept as captured.
                                snText = MSTrace.Encrypt(snText, true);
                            }

                            // \S+ stops at the first whitespace, so -action {load now} keeps only
                            // load. Because \S+ is greedy, -action {load} captures load} with its
                            // closing brace, and that is the text TrimJobInfo receives.
                            string actionExpr = @"-action\s*\{*(?<actionText>\S+)\}*\s*";
                            string actionText = "";
                            m = Regex.Match(filamentCmdStr, actionExpr, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                            if (m.Success)
                            {
                                actionText = TrimJobInfo(m.Groups["actionText"].Value);
                            }

                            string statusExpr = @"-status\s*\{*(?<statusText>\S+)\}*\s*";
                            string statusText = "";
                            m = Regex.Match(filamentCmdStr, statusExpr, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                            if (m.Success)
                            {
                                statusText = TrimJobInfo(m.Groups["statusText"].Value);
                            }


                            // -bay needs at least one whitespace character after it. With \s* the
                            // pattern would also match the start of -bayOdometer and capture
                            // Odometer as the bay.
                            string bayExpr = @"-bay\s+\{*(?<bayText>\S+)\}*\s*";
                            string bayText = "";
                            m = Regex.Match(filamentCmdStr, bayExpr, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                            if (m.Success)
                            {
                                bayText = TrimJobInfo(m.Groups["bayText"].Value);
                            }


                            string bayOdometerExpr = @"-bayOdometer\s*\{*(?<bayOdometerText>\S+)\}*\s*";
                            string bayOdometerText = "";
                            m = Regex.Match(filamentCmdStr, bayOdometerExpr, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                            if (m.Success)
                            {
                                bayOdometerText = TrimJobInfo(m.Groups["bayOdometerText"].Value);
                            }

                            // The insertion time is read and written only for loads;
                            // FilamentUnloadCmd neither parses nor appends it.
                            string insertionTimeExpr = @"-insertionTime\s*\{*(?<insertionTimeText>\S+)\}*\s*";
                            string insertionTimeText = "";
                            m = Regex.Match(filamentCmdStr, insertionTimeExpr, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                            if (m.Success)
                            {
                                insertionTimeText = TrimJobInfo(m.Groups["insertionTimeText"].Value);
                            }

                            string drynessStateExpr = @"-drynessState\s*\{*(?<drynessStateText>\S+)\}*\s*";
                            string drynessStateText = "";
                            m = Regex.Match(filamentCmdStr, drynessStateExpr, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                            if (m.Success)
                            {
                                drynessStateText = TrimJobInfo(m.Groups["drynessStateText"].Value);
                            }

                            string extruderDriveTypeExpr = @"-extruderDriveType\s*\{*(?<extruderDriveTypeText>\S+)\}*\s*";
                            string extruderDriveTypeText = "";
                            m = Regex.Match(filamentCmdStr, extruderDriveTypeExpr, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                            if (m.Success)
                            {
                                extruderDriveTypeText = TrimJobInfo(m.Groups["extruderDriveTypeText"].Value);
                            }

                            string extruderSerialExpr = @"-extruderSerial\s*\{*(?<extruderSerialText>\S+)\}*\s*";
                            string extruderSerialText = "";
                            m = Regex.Match(filamentCmdStr, extruderSerialExpr, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                            if (m.Success)
                            {
                                extruderSerialText = TrimJobInfo(m.Groups["extruderSerialText"].Value);
                            }

                            string extruderMotorOdometerExpr = @"-extruderMotorOdometer\s*\{*(?<extruderMotorOdometerText>\S+)\}*\s*";
                            string extruderMotorOdometerText = "";
                            m = Regex.Match(filamentCmdStr, extruderMotorOdometerExpr, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                            if (m.Success)
                            {
                                extruderMotorOdometerText = TrimJobInfo(m.Groups["extruderMotorOdometerText"].Value);
                            }

                            string extruderDriveOdometerExpr = @"-extruderDriveOdometer\s*\{*(?<extruderDriveOdometerText>\S+)\}*\s*";
                            string extruderDriveOdometerText = "";
                            m = Regex.Match(filamentCmdStr, extruderDriveOdometerExpr, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                            if (m.Success)
                            {
                                extruderDriveOdometerText = TrimJobInfo(m.Groups["extruderDriveOdometerText"].Value);
                            }

                            // This pattern does not skip braces before the value, so -hotEndName
                            // {E1} captures {E1}. If no non-space text follows the flag, the group
                            // never captures and hotEndNameText is empty.
                            string hotEndNameExpr = @"-hotEndName\s*(?<hotEndNameText>\S+)*\s*";
                            string hotEndNameText = "";
                            m = Regex.Match(filamentCmdStr, hotEndNameExpr, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                            if (m.Success)
                            {
                                hotEndNameText = TrimJobInfo(m.Groups["hotEndNameText"].Value);
                            }

                            string hotEndTypeExpr = @"-hotEndType\s*\{*(?<hotEndTypeText>\S+)\}*\s*";
                            string hotEndTypeText = "";
                            m = Regex.Match(filamentCmdStr, hotEndTypeExpr, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                            if (m.Success)
                            {
                                hotEndTypeText = TrimJobInfo(m.Groups["hotEndTypeText"].Value);
                            }

                            string hotEndSerialExpr = @"-hotEndSerial\s*\{*(?<hotEndSerialText>\S+)\}*\s*";
                            string hotEndSerialText = "";
                            m = Regex.Match(filamentCmdStr, hotEndSerialExpr, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                            if (m.Success)
                            {
                                hotEndSerialText = TrimJobInfo(m.Groups["hotEndSerialText"].Value);
                            }

                            string hotEndOdometerExpr = @"-hotEndOdometer\s*\{*(?<hotEndOdometerText>\S+)\}*\s*";
                            string hotEndOdometerText = "";
                            m = Regex.Match(filamentCmdStr, hotEndOdometerExpr, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                            if (m.Success)
                            {
                                hotEndOdometerText = TrimJobInfo(m.Groups["hotEndOdometerText"].Value);
                            }

                            // A record is built only when PossibleSerialNumber accepts SN_orig.
                            // Otherwise the parsed fields are dropped and the original,
                            // unencrypted serial is written to the trace.
                            if (PossibleSerialNumber(SN_orig))
                            {
                                // Empty values still get their separator, so every load record for
                                // one printer class has the same field count: 11 fields, or 23 for
                                // Tarpon class.
                                string token = "|";
                                StringBuilder sbInfo = new StringBuilder();
                                sbInfo.Append(SN_stored);
                                sbInfo.Append(token);
                                // The two tokens in a row leave the second field empty, as in
                                // every record built by these methods.
                                sbInfo.Append(token);
                                sbInfo.Append(filamentCmdTime);
                                sbInfo.Append(token);
                                // The type word in the fourth field is what tells load, unload,
                                // time-change, warning and error records apart.
                                sbInfo.Append("FilamentLoad");
                                // name, amount, spoolSerialNumber, action, status, headSerialNumber, previous
                                sbInfo.Append(token);
                                // The order after the type word is name, amount, spool serial,
                                // action, status, head serial and previous.
                                sbInfo.Append(nameText);
                                sbInfo.Append(token);
                                sbInfo.Append(amountText);
                                sbInfo.Append(token);
                                sbInfo.Append(snText);
                                sbInfo.Append(token);
                                sbInfo.Append(actionText);
                                sbInfo.Append(token);
                                sbInfo.Append(statusText);
                                sbInfo.Append(token);
                                sbInfo.Append(headSerialNumberText);
                                sbInfo.Append(token);
                                sbInfo.Append(previousText);

                                // Tarpon-class printers get twelve more fields in a fixed order,
                                // from insertion time through hot-end odometer. For other classes
                                // these values are parsed but left out of the record.
                                if(Modeler.GetPrinterClass(modelerType) == Modeler.PrinterClass.TarponClass)
                                {
                                    sbInfo.Append(token);
                                    sbInfo.Append(insertionTimeText);
                                    sbInfo.Append(token);
                                    sbInfo.Append(bayText);
                                    sbInfo.Append(token);
                                    sbInfo.Append(bayOdometerText);
                                    sbInfo.Append(token);
                                    sbInfo.Append(drynessStateText);
                                    sbInfo.Append(token);
                                    sbInfo.Append(extruderDriveTypeText);
                                    sbInfo.Append(token);
                                    sbInfo.Append(extruderSerialText);
                                    sbInfo.Append(token);
                                    sbInfo.Append(extruderMotorOdometerText);
                                    sbInfo.Append(token);
                                    sbInfo.Append(extruderDriveOdometerText);
                                    sbInfo.Append(token);
                                    sbInfo.Append(hotEndNameText);
                                    sbInfo.Append(token);
                                    sbInfo.Append(hotEndTypeText);
                                    sbInfo.Append(token);
                                    sbInfo.Append(hotEndSerialText);
                                    sbInfo.Append(token);
                                    sbInfo.Append(hotEndOdometerText);
                                }

                                // There is no trailing separator, so the last field is previous
                                // or, for Tarpon class, the hot-end odometer.
                                result = sbInfo.ToString();
                            }
                            else
                            {
                                // Logs the original serial that failed the check; the call is
                                // still counted in _filamentLoadCmds.
                                Trace.WriteLine(string.Format("MSTraceSystemInfo FilamentLoadCmd bad serial number [{0}]", _serialNumberOrig));
                            }
                        }
                    }
                    else
                    {
                        // Only a missing timestamp is logged, with the whole input string. A
                        // missing optional flag is silent and just leaves its field empty.
                        Trace.WriteLine(string.Format("MSTraceSystemInfo FilamentLoadCmd failed to match expression, string: [{0}]", filamentCmdStr));
                    }

                }
                catch (Exception ex)
                {
                    // Catches regex timeouts, a null command string or modeler type, and any
                    // exception from the helper calls. Only the message is logged, and the method
                    // returns the empty string.
                    Trace.WriteLine(string.Format("MSTraceSystemInfo FilamentLoadCmd exception: [{0}]", ex.Message));
                }

                return result;
            }

            // -------------------------------------------------------------------
            // -------------------------------------------------------------------
            public string FilamentUnloadCmd(string filamentCmdStr, string modelerType, long jobLogHWM)
            {
                // Counted on every call, before parsing, just like loads.
                _filamentUnloadCmds++;

                string result = "";
                try
                {
                    // Same timestamp form and PastHWM gate as FilamentLoadCmd, with the unload
                    // keyword.
                    string timeExpr = @"filamentUnloadCmd\s*\{*(?<filamentCmdTime>\d+)\}*\s*";
                    Match m = Regex.Match(filamentCmdStr, timeExpr, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (m.Success)
                    {
                        string filamentCmdTime = m.Groups["filamentCmdTime"].Value;
                        if (PastHWM(filamentCmdTime, jobLogHWM))
                        {
                            // Field parsing mirrors FilamentLoadCmd except that -previous and
                            // -insertionTime are not read.
                            string nameExpr = @"-name\s*\{*(?<nameText>\S*\s?H?R?)\}*\s";
                            string nameText = "";
                            m = Regex.Match(filamentCmdStr, nameExpr, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                            if (m.Success)
                            {
                                nameText = TrimJobInfo(m.Groups["nameText"].Value);
                            }

                            string amountExpr = @"-amount\s*(?<amountText>-?\d*\.?\d*)\s*";
                            string amountText = "";
                            m = Regex.Match(filamentCmdStr, amountExpr, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                            if (m.Success)
                            {
                                amountText = m.Groups["amountText"].Value;
                            }

                            string numExpr = @"-number\s*(?<numText>\d)\s*";
                            string numText = "";
                            m = Regex.Match(filamentCmdStr, numExpr, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                            if (m.Success)
                            {
                                numText = m.Groups["numText"].Value;
                            }

                            string headSerialNumberExpr = @"-headSerialNumber\s*(?<headSerialNumberText>-?\d*\.?\d*)\s*";
                            string headSerialNumberText = "";
                            m = Regex.Match(filamentCmdStr, headSerialNumberExpr, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                            if (m.Success)
                            {
                                headSerialNumberText = m.Groups["headSerialNumberText"].Value;
                            }

                            string snExpr = "";
                            // Same lower-cased Dorado prefix test as for loads, which picks
                            // -spoolSerialNumber or -serial.
                            if (modelerType.ToLower().StartsWith(DoradoModelerType))
                            {
                                snExpr = @"-spoolSerialNumber\s*(?<snText>\S+)\s*";
                            }
                            else
                            {
                                snExpr = @"-serial\s*(?<snText>\S+)\s*";
                            }

                            string snText = "";
                            m = Regex.Match(filamentCmdStr, snExpr, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                            if (m.Success)
                            {
                                snText = m.Groups["snText"].Value;
                                // As in loads, only the spool serial is encrypted before it goes
                                // into the record.
                                snText = MSTrace.Encrypt(snText, true);
                            }

                            string actionExpr = @"-action\s*\{*(?<actionText>\S+)\}*\s*";
                            string actionText = "";
                            m = Regex.Match(filamentCmdStr, actionExpr, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                            if (m.Success)
                            {
                                actionText = TrimJobInfo(m.Groups["actionText"].Value);
                            }

                            string statusExpr = @"-status\s*\{*(?<statusText>\S+)\}*\s*";
                            string statusText = "";
                            m = Regex.Match(filamentCmdStr, statusExpr, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                            if (m.Success)
                            {
                                statusText = TrimJobInfo(m.Groups["statusText"].Value);
                            }

                            // The required whitespace after -bay keeps this from matching the
                            // start of -bayOdometer.
                            string bayExpr = @"-bay\s+\{*(?<bayText>\S+)\}*\s*";
                            string bayText = "";
                            m = Regex.Match(filamentCmdStr, bayExpr, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                            if (m.Success)
                            {
                                bayText = TrimJobInfo(m.Groups["bayText"].Value);
                            }


                            string bayOdometerExpr = @"-bayOdometer\s*\{*(?<bayOdometerText>\S+)\}*\s*";
                            string bayOdometerText = "";
                            m = Regex.Match(filamentCmdStr, bayOdometerExpr, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                            if (m.Success)
                            {
                                bayOdometerText = TrimJobInfo(m.Groups["bayOdometerText"].Value);
                            }

                            string drynessStateExpr = @"-drynessState\s*\{*(?<drynessStateText>\S+)\}*\s*";
                            string drynessStateText = "";
                            m = Regex.Match(filamentCmdStr, drynessStateExpr, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                            if (m.Success)
                            {
                                drynessStateText = TrimJobInfo(m.Groups["drynessStateText"].Value);
                            }

                            string extruderDriveTypeExpr = @"-extruderDriveType\s*\{*(?<extruderDriveTypeText>\S+)\}*\s*";
                            string extruderDriveTypeText = "";
                            m = Regex.Match(filamentCmdStr, extruderDriveTypeExpr, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                            if (m.Success)
                            {
                                extruderDriveTypeText = TrimJobInfo(m.Groups["extruderDriveTypeText"].Value);
                            }

                            string extruderSerialExpr = @"-extruderSerial\s*\{*(?<extruderSerialText>\S+)\}*\s*";
                            string extruderSerialText = "";
                            m = Regex.Match(filamentCmdStr, extruderSerialExpr, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                            if (m.Success)
                            {
                                extruderSerialText = TrimJobInfo(m.Groups["extruderSerialText"].Value);
                            }

                            string extruderMotorOdometerExpr = @"-extruderMotorOdometer\s*\{*(?<extruderMotorOdometerText>\S+)\}*\s*";
                            string extruderMotorOdometerText = "";
                            m = Regex.Match(filamentCmdStr, extruderMotorOdometerExpr, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                            if (m.Success)
                            {
                                extruderMotorOdometerText = TrimJobInfo(m.Groups["extruderMotorOdometerText"].Value);
                            }

                            string extruderDriveOdometerExpr = @"-extruderDriveOdometer\s*\{*(?<extruderDriveOdometerText>\S+)\}*\s*";
                            string extruderDriveOdometerText = "";
                            m = Regex.Match(filamentCmdStr, extruderDriveOdometerExpr, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                            if (m.Success)
                            {
                                extruderDriveOdometerText = TrimJobInfo(m.Groups["extruderDriveOdometerText"].Value);
                            }

                            // Unlike the load parser, this pattern skips an opening brace. The
                            // greedy \S+ then captures E1} from {E1}, while the load parser keeps
                            // {E1}.
                            string hotEndNameExpr = @"-hotEndName\s*\{*(?<hotEndNameText>\S+)\}*\s*";
                            string hotEndNameText = "";
                            m = Regex.Match(filamentCmdStr, hotEndNameExpr, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                            if (m.Success)
                            {
                                hotEndNameText = TrimJobInfo(m.Groups["hotEndNameText"].Value);
                            }

                            string hotEndTypeExpr = @"-hotEndType\s*\{*(?<hotEndTypeText>\S+)\}*\s*";
                            string hotEndTypeText = "";
                            m = Regex.Match(filamentCmdStr, hotEndTypeExpr, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                            if (m.Success)
                            {
                                hotEndTypeText = TrimJobInfo(m.Groups["hotEndTypeText"].Value);
                            }

                            string hotEndSerialExpr = @"-hotEndSerial\s*\{*(?<hotEndSerialText>\S+)\}*\s*";
                            string hotEndSerialText = "";
                            m = Regex.Match(filamentCmdStr, hotEndSerialExpr, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                            if (m.Success)
                            {
                                hotEndSerialText = TrimJobInfo(m.Groups["hotEndSerialText"].Value);
                            }

                            string hotEndOdometerExpr = @"-hotEndOdometer\s*\{*(?<hotEndOdometerText>\S+)\}*\s*";
                            string hotEndOdometerText = "";
                            m = Regex.Match(filamentCmdStr, hotEndOdometerExpr, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                            if (m.Success)
                            {
                                hotEndOdometerText = TrimJobInfo(m.Groups["hotEndOdometerText"].Value);
                            }

                            // Same serial gate as loads: a rejected SN_orig logs the original
                            // serial and returns an empty string.
                            if (PossibleSerialNumber(SN_orig))
                            {
                                // An unload record has 10 fields: SN_stored, an empty field, the
                                // time, FilamentUnload, then name, amount, serial, action, status
                                // and head serial. Tarpon class adds 11 more, for 21.
                                string token = "|";
                                StringBuilder sbInfo = new StringBuilder();
                                sbInfo.Append(SN_stored);
                                sbInfo.Append(token);
                                sbInfo.Append(token);
                                sbInfo.Append(filamentCmdTime);
                                sbInfo.Append(token);
                                sbInfo.Append("FilamentUnload");
                                // name, amount, serial, action, status, headSerialNumber
                                sbInfo.Append(token);
                                sbInfo.Append(nameText);
                                sbInfo.Append(token);
                                sbInfo.Append(amountText);
                                sbInfo.Append(token);
                                sbInfo.AppendFormat(snText);
                                sbInfo.Append(token);
                                sbInfo.Append(actionText);
                                sbInfo.Append(token);
                                sbInfo.Append(statusText);
                                sbInfo.Append(token);
                                sbInfo.Append(headSerialNumberText);

                                // With previous and insertion time absent, bay sits two positions
                                // earlier than in a Tarpon load record. The remaining Tarpon
                                // fields keep the same relative order.
                                if (Modeler.GetPrinterClass(modelerType) == Modeler.PrinterClass.TarponClass)
                                {
                                    sbInfo.Append(token);
                                    sbInfo.Append(bayText);
                                    sbInfo.Append(token);
                                    sbInfo.Append(bayOdometerText);
                                    sbInfo.Append(token);
                                    sbInfo.Append(drynessStateText);
                                    sbInfo.Append(token);
                                    sbInfo.Append(extruderDriveTypeText);
                                    sbInfo.Append(token);
                                    sbInfo.Append(extruderSerialText);
                                    sbInfo.Append(token);
                                    sbInfo.Append(extruderMotorOdometerText);
                                    sbInfo.Append(token);
                                    sbInfo.Append(extruderDriveOdometerText);
                                    sbInfo.Append(token);
                                    sbInfo.Append(hotEndNameText);
                                    sbInfo.Append(token);
                                    sbInfo.Append(hotEndTypeText);
                                    sbInfo.Append(token);
                                    sbInfo.Append(hotEndSerialText);
                                    sbInfo.Append(token);
                                    sbInfo.Append(hotEndOdometerText);
                                }

                                result = sbInfo.ToString();
                            }
                            else
                            {
                                Trace.WriteLine(string.Format("MSTraceSystemInfo FilamentUnloadCmd bad serial number [{0}]", _serialNumberOrig));
                            }
                        }
                    }
                    else
                    {
                        // Only a missing timestamp is logged; missing flags leave empty fields
                        // silently.
                        Trace.WriteLine(string.Format("MSTraceSystemInfo FilamentUnloadCmd failed to match expression, string: [{0}]", filamentCmdStr));
                    }

                }
                catch (Exception ex)
                {
                    // Same handling as loads: the message is logged and an empty string is
                    // returned.
                    Trace.WriteLine(string.Format("MSTraceSystemInfo FilamentUnloadCmd exception: [{0}]", ex.Message));
                }

                return result;
            }

            // -------------------------------------------------------------------
            // -------------------------------------------------------------------
            public void SoftwareUpdateCmd(string updateCmd)
            {
                // Only counts the call; the command string is not parsed.
                _softwareUpdateCmds++;
            }

            // -------------------------------------------------------------------
            // -------------------------------------------------------------------
            public string ChangeSystemTimeCmd(string changeCmdStr, long jobLogHWM)
            {
                // Counted before parsing, so calls that produce no record are included.
                _changeSystemTimeCmds++;

                string result = "";
                try
                {
                    // Unlike the filament, warning and error parsers, a string without this
                    // timestamp is not logged. The method just returns an empty string.
                    string timeExpr = @"changeSystemTimeCmd\s*\{*(?<changeSystemTimeTime>\d+)\}*\s*";
                    Match m = Regex.Match(changeCmdStr, timeExpr, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (m.Success)
                    {
                        string changeSystemTimeTime = m.Groups["changeSystemTimeTime"].Value;
                        // Same high-water-mark gate as the other parsers, called through the class
                        // name.
                        if (MSTrace.PastHWM(changeSystemTimeTime, jobLogHWM))
                        {
                            // -newTime needs at least one digit and allows a leading minus, so
                            // -newTime -3600 captures -3600. If the flag is missing, nothing is
                            // logged and an empty string is returned.
                            string newTimeExpr = @"-newTime\s*(?<newTimeText>-?\d+)\s*";
                            string newTimeText = "";
                            m = Regex.Match(changeCmdStr, newTimeExpr, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                            if (m.Success)
                            {
                                newTimeText = m.Groups["newTimeText"].Value;
                                if (PossibleSerialNumber(SN_orig))
                                {
                                    // Gives SN_stored||1234|ChangeSystemTime|-3600||||, which is
                                    // nine fields with the last four empty. That is the same count
                                    // as warning and error records.
                                    string token = "|";
                                    StringBuilder sbInfo = new StringBuilder();
                                    sbInfo.Append(SN_stored);
                                    sbInfo.Append(token);
                                    sbInfo.Append(token);
                                    sbInfo.Append(changeSystemTimeTime);
                                    sbInfo.Append(token);
                                    sbInfo.Append("ChangeSystemTime");
                                    //newTimeText
                                    sbInfo.Append(token);
                                    sbInfo.Append(newTimeText);
                                    sbInfo.Append(token);
                                    sbInfo.Append(token);
                                    sbInfo.Append(token);
                                    sbInfo.Append(token);

                                    result = sbInfo.ToString();
                                }
                                else
                                {
                                    // The failed serial is logged, but the call has already been
                                    // counted.
                                    Trace.WriteLine(string.Format("MSTraceSystemInfo sbChangeSystemTimeInfo bad serial number [{0}]", _serialNumberOrig));
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(string.Format("MSTraceSystemInfo ChangeSystemTimeCmd exception: [{0}]", ex.Message));
                }

                return result;
            }

            // -------------------------------------------------------------------
            // -------------------------------------------------------------------
            public void CalibrationCmd(string calibrationCmd)
            {
                // Only counts the call; the command string is not parsed.
                _calibrationCmds++;
            }

            // -------------------------------------------------------------------
            // -------------------------------------------------------------------
            public void WarningStr(string warning)
            {
                // Counts warnings apart from WarningCmd, which builds the record but leaves this
                // counter unchanged.
                _warningCount++;
            }

            /// <summary>
            /// Builds a Warning record from a warningCmd string. It does not change _warningCount;
            /// WarningStr does that.
            /// </summary>
            public string WarningCmd(string warning, long jobLogHWM)
            {
                string result = "";
                try
                {
                    // The -text value is either double-quoted with no quote inside, or in braces
                    // that may hold brace groups one level deep. Both forms fill the same
                    // warningText group. For example, warningCmd {1234} -text {Low {bay 2} level}
                    // gives time 1234 and text Low {bay 2} level. Deeper nesting such as {a {b
                    // {c}}} does not match and is logged.
                    Regex warningExpr = new Regex(@"warningCmd\s*\{*(?<warningCmdTime>\d+)\}*\s*-text\s+(?:""(?<warningText>[^""]*)""|\{(?<warningText>(?:[^{}]*|\{[^{}]*\})*)\}).*",
                        RegexOptions.None, TimeSpan.FromMilliseconds(100));

                    Match m = warningExpr.Match(warning);
                    if (m.Success)
                    {
                        string token = "|";
                        string warningTime = m.Groups["warningCmdTime"].Value;
                        string warningText = m.Groups["warningText"].Value;
                        // Both groups are read before the timestamp test. A timestamp that PastHWM
                        // rejects returns an empty string without logging.
                        if (PastHWM(warningTime, jobLogHWM))
                        {
                            if (PossibleSerialNumber(SN_orig))
                            {
                                // Gives SN_stored||1234|Warning||text|||, nine fields with the
                                // text in the sixth. The fifth field is left empty, one place
                                // after where ChangeSystemTime puts its new time.
                                StringBuilder sbInfo = new StringBuilder();
                                sbInfo.Append(SN_stored);
                                sbInfo.Append(token);
                                sbInfo.Append(token);
                                sbInfo.Append(warningTime);
                                sbInfo.Append(token);
                                sbInfo.Append("Warning");
                                sbInfo.Append(token);
                                sbInfo.Append(token);
                                sbInfo.Append(warningText);
                                sbInfo.Append(token);
                                sbInfo.Append(token);
                                sbInfo.Append(token);

                                result = sbInfo.ToString();
                            }
                            else
                            {
                                Trace.WriteLine(string.Format("MSTraceSystemInfo WarningCmd bad serial number [{0}]", _serialNumberOrig));
                            }
                        }
                    }
                    else
                    {
                        // The whole input is logged when the keyword, timestamp or either -text
                        // form doesn't match.
                        Trace.WriteLine(string.Format("MSTraceSystemInfo WarningCmd failed to match expression, string: [{0}]", warning));
                    }

                }
                catch (Exception ex)
                {
                    // Covers regex timeouts, a null warning string and exceptions from the helper
                    // calls; the result stays empty.
                    Trace.WriteLine(string.Format("MSTraceSystemInfo WarningCmd exception: [{0}]", ex.Message));
                }

                return result;
            }

            // -------------------------------------------------------------------
            // -------------------------------------------------------------------
            public void ErrorStr(string warning)
            {
                // Counts errors apart from ErrorCmd, which builds the record but leaves this
                // counter unchanged.
                _errorCount++;
            }

            /// <summary>
            /// Parsing and record shape are the same as WarningCmd, with errorCmd as the keyword
            /// and Error as the type word. It does not change _errorCount.
            /// </summary>
            public string ErrorCmd(string error, long jobLogHWM)
            {
                string result = "";
                try
                {
                    // Accepts the same two -text forms as WarningCmd: double-quoted, or braced
                    // with one level of inner braces.
                    Regex errorExpr = new Regex(@"errorCmd\s*\{*(?<errorCmdTime>\d+)\}*\s*-text\s+(?:""(?<errorText>[^""]*)""|\{(?<errorText>(?:[^{}]*|\{[^{}]*\})*)\}).*",
                        RegexOptions.None, TimeSpan.FromMilliseconds(100));

                    Match m = errorExpr.Match(error);
                    if (m.Success)
                    {
                        string token = "|";
                        string errorTime = m.Groups["errorCmdTime"].Value;
                        string errorText = m.Groups["errorText"].Value;
                        if (PastHWM(errorTime, jobLogHWM))
                        {
                            if (PossibleSerialNumber(SN_orig))
                            {
                                // Gives SN_stored||time|Error||text|||, with the same nine-field
                                // layout as a warning record.
                                StringBuilder sbInfo = new StringBuilder();
                                sbInfo.Append(SN_stored);
                                sbInfo.Append(token);
                                sbInfo.Append(token);
                                sbInfo.Append(errorTime);
                                sbInfo.Append(token);
                                sbInfo.Append("Error");
                                sbInfo.Append(token);
                                sbInfo.Append(token);
                                sbInfo.Append(errorText);
                                sbInfo.Append(token);
                                sbInfo.Append(token);
                                sbInfo.Append(token);

                                result = sbInfo.ToString();
                            }
                            else
                            {
                                Trace.WriteLine(string.Format("MSTraceSystemInfo ErrorCmd bad serial number [{0}]", _serialNumberOrig));
                            }
                        }
                    }
                    else
                    {
                        // The whole input is logged when the pattern fails to match.
                        Trace.WriteLine(string.Format("MSTraceSystemInfo ErrorCmd failed to match expression, string: [{0}]", error));
                    }

                }
                catch (Exception ex)
                {
                    Trace.WriteLine(string.Format("MSTraceSystemInfo ErrorCmd exception: [{0}]", ex.Message));
                }

                return result;
            }

            // -------------------------------------------------------------------
            // -------------------------------------------------------------------
            public void MaintenanceStartCmd(string maintenanceCmd)
            {
                // Only counts the call; the command string is not parsed.
                _maintenanceStartCmds++;
            }

            // -------------------------------------------------------------------
            // -------------------------------------------------------------------
            public void MaintenanceEndCmd(string maintenanceCmd)
            {
                // Only counts the call; start and end are counted separately, so they need not
                // balance.
                _maintenanceEndCmds++;
            }

            // -------------------------------------------------------------------
            // -------------------------------------------------------------------
            public void QueueCmd(string queueCmd)
            {
                // Only counts the call; the command string is not parsed.
                _queueCmds++;
            }

            // -------------------------------------------------------------------
            // -------------------------------------------------------------------
            public void OtherCmd(string otherCmd)
            {
                // Only counts the call, for commands handled as other.
                _otherCount++;
            }

            // -------------------------------------------------------------------
            public string SN_orig
            {
                // Returns the serial as it was last set. The record builders test this value with
                // PossibleSerialNumber but write SN_stored into the record.
                get
                {
                    return _serialNumberOrig;
                }
                set
                {
                    // Setting the serial also refreshes the encrypted copy, so the two stay in
                    // step. SN_stored has no setter, so this is the only way to change it through
                    // a property.
                    _serialNumberOrig = value;
                    _serialNumberStored = MSTrace.Encrypt(value, true);
                }
            }

            // -------------------------------------------------------------------
            public string SN_stored
            {
                // The encrypted serial that leads every record: whatever Encrypt returned the last
                // time SN_orig was set.
                get
                {
                    return _serialNumberStored;
                }
            }

            // -------------------------------------------------------------------
            public string Version
            {
                get
                {
                    return _version;
                }
            }

            // -------------------------------------------------------------------
            public string Build
            {
                get
                {
                    return _build;
                }
            }

            // -------------------------------------------------------------------
            public int PowerUpCmds
            {
                // Read-only counter; like the others up to OtherCount, it has no setter.
                get
                {
                    return _powerUpCmds;
                }
            }

            public int PowerDownCmds
            {
                get
                {
                    return _powerDownCmds;
                }
            }

            // -------------------------------------------------------------------
            public int SystemPauseCmds
            {
                get
                {
                    return _systemPauseCmds;
                }
            }

            public int UserPauseCmds
            {
                get
                {
                    return _userPauseCmds;
                }
            }

            public int UserResumeCmds
            {
                get
                {
                    return _userResumeCmds;
                }
            }

            /// <summary>
            /// Counts every FilamentLoadCmd call, including those that returned an empty string.
            /// </summary>
            public int FilamentLoadCmds
            {
                get
                {
                    return _filamentLoadCmds;
                }
            }

            /// <summary>
            /// Counts every FilamentUnloadCmd call, including those that produced no record.
            /// </summary>
            public int FilamentUnloadCmds
            {
                get
                {
                    return _filamentUnloadCmds;
                }
            }

            public int SoftwareUpdateCmds
            {
                get
                {
                    return _softwareUpdateCmds;
                }
            }

            /// <summary>
            /// Counts every ChangeSystemTimeCmd call, whether or not it produced a record.
            /// </summary>
            public int ChangeSystemTimeCmds
            {
                get
                {
                    return _changeSystemTimeCmds;
                }
            }

            public int CalibrationCmds
            {
                get
                {
                    return _calibrationCmds;
                }
            }

            /// <summary>
            /// Increased by WarningStr only; WarningCmd does not touch it.
            /// </summary>
            public int WarningCount
            {
                get
                {
                    return _warningCount;
                }
            }

            /// <summary>
            /// Increased by ErrorStr only; ErrorCmd does not touch it.
            /// </summary>
            public int ErrorCount
            {
                get
                {
                    return _errorCount;
                }
            }

            public int MaintenanceStartCmds
            {
                get
                {
                    return _maintenanceStartCmds;
                }
            }

            public int MaintenanceEndCmds
            {
                get
                {
                    return _maintenanceEndCmds;
                }
            }

            public int QueueCmds
            {
                get
                {
                    return _queueCmds;
                }
            }

            public int OtherCount
            {
                get
                {
                    return _otherCount;
                }
            }

            /// <summary>
            /// Unlike the counters above, the job counts have public setters. Callers assign them
            /// directly, and each holds whatever value was last assigned.
            /// </summary>
            public int JobStartCount
            {
                get
                {
                    return _jobStartCount;
                }
                set
                {
                    _jobStartCount = value;
                }
            }

            public int JobBuildStartCount
            {
                get
                {
                    return _jobBuildStartCount;
                }
                set
                {
                    _jobBuildStartCount = value;
                }
            }

            public int JobBuildDoneCount
            {
                get
                {
                    return _jobBuildDoneCount;
                }
                set
                {
                    _jobBuildDoneCount = value;
                }
            }

            public int JobDoneCount
            {
                get
                {
                    return _jobDoneCount;
                }
                set
                {
                    _jobDoneCount = value;
                }
            }

            public int JobOtherCount
            {
                get
                {
                    return _jobOtherCount;
                }
                set
                {
                    _jobOtherCount = value;
                }
            }
        }
    }
}
