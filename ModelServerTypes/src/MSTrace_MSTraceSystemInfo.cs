/*
 * Declares a marshaling layout for a workstation-information record, together with the per-modeler
 * system state that power and pause log commands update. Each command handler bumps its own
 * counter and pulls the command timestamp out of the raw text with a timed regular expression. It
 * emits a pipe-delimited record only when PastHWM accepts that timestamp against the job-log
 * high-water mark. PowerUpCmd is the only handler here that extracts, normalises and encrypts the
 * serial number; the other handlers test SN_orig and write SN_stored rather than parsing a serial
 * themselves. Failures inside a handler are traced and yield an empty string instead of an
 * exception.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using System.Text.RegularExpressions;

namespace ModelServerTypes
{
    public partial class MSTrace
    {
        #region WKSTA_INFO_100
        /// <summary>
        /// Sequential layout keeps the fields in declaration order when the object is marshaled to
        /// native code. The two string fields are marshaled as pointers to null-terminated UTF-16
        /// strings, so field order and types must stay as they are to line up with the native
        /// record.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private class WKSTA_INFO_100
        {
            public int platform_id;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string computername;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string langroup;
            public int ver_major;
            public int ver_minor;
        }
        #endregion

        #region ModelerSystemInfo
        public partial class ModelerSystemInfo
        {
            #region Dorado versions
            /// <summary>
            /// Kept as a protected constant so derived types can compare a modeler type string
            /// against it.
            /// </summary>
            protected const string DoradoModelerType = "dorado";
            #endregion

            /// <summary>
            /// The power-up, power-down, system-pause, user-pause and user-resume counters are
            /// incremented on every call, before any parsing. They therefore count commands seen,
            /// including stale, unparsable or rejected ones, not records emitted.
            /// </summary>
            private int _powerDownCmds;
            private int _powerUpCmds;
            private int _systemPauseCmds;
            private int _userPauseCmds;
            private int _userResumeCmds;
            private int _filamentLoadCmds;
            private int _filamentUnloadCmds;
            private int _softwareUpdateCmds;
            private int _changeSystemTimeCmds;
            private int _calibrationCmds;
            private int _warningCount;
            private int _errorCount;
            private int _maintenanceStartCmds;
            private int _maintenanceEndCmds;
            private int _queueCmds;
            private int _otherCount;
            private int _jobStartCount;
            private int _jobBuildStartCount;
            private int _jobBuildDoneCount;
            private int _jobDoneCount;
            private int _jobOtherCount;

            /// <summary>
            /// Version and build are parsed from power commands, and the serial number is kept in
            /// readable and encrypted form. All four start as _strUndefined until a command
            /// supplies them.
            /// </summary>
            private String _version;
            private String _build;

            private String _serialNumberOrig;
            private String _serialNumberStored;

            /// <summary>
            /// Resets all twenty-one counters to zero and the four strings to _strUndefined. The
            /// constructor calls it, so a new instance starts from exactly this state.
            /// </summary>
            private void Initialize()
            {
                _powerDownCmds = 0;
                _powerUpCmds = 0;
                _systemPauseCmds = 0;
                _userPauseCmds = 0;
                _userResumeCmds = 0;
                _filamentLoadCmds = 0;
                _filamentUnloadCmds = 0;
                _softwareUpdateCmds = 0;
                _changeSystemTimeCmds = 0;
                _calibrationCmds = 0;
                _warningCount = 0;
                _errorCount = 0;
                _maintenanceStartCmds = 0;
                _maintenanceEndCmds = 0;
                _queueCmds = 0;
                _otherCount = 0;
                _jobStartCount = 0;
                _jobBuildStartCount = 0;
                _jobBuildDoneCount = 0;
                _jobDoneCount = 0;
                _jobOtherCount = 0;

                _version = _strUndefined;
                _build = _strUndefined;
                _serialNumberOrig = _strUndefined;
                _serialNumberStored = _strUndefined;
            }

            public ModelerSystemInfo()
            {
                Initialize();
            }

            /// <summary>
            /// Handles a power-up command and returns its record. It returns an empty string when
            /// PastHWM rejects the timestamp, the serial number is missing or fails
            /// PossibleSerialNumber, or parsing throws. The modelerType argument selects how the
            /// raw serial is normalised before encryption.
            /// </summary>
            public string PowerUpCmd(string powerCmd, string modelerType, long jobLogHWM)
            {
                _powerUpCmds++;
                String pduStr = "";

                try
                {
                    String powerUpCmdTimeStr = "";
                    Match opMatch;
                    // The command name plus the shared _strPowerUpCmd pattern must define a
                    // powerUpCmdTime group. If nothing matches, the empty timestamp still goes to
                    // PastHWM, which then decides whether parsing continues.
                    String opMatchPhrase = @"powerUpCmd" + _strPowerUpCmd;
                    // Every match here has a 100 ms timeout. A timeout raises an exception that
                    // the catch below turns into a trace line and an empty result.
                    opMatch = Regex.Match(powerCmd, opMatchPhrase, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (opMatch.Success)
                    {
                        powerUpCmdTimeStr = opMatch.Groups["powerUpCmdTime"].Value;
                    }
                    if (PastHWM(powerUpCmdTimeStr, jobLogHWM))
                    {
                        // The version is updated for any accepted power-up, even when the serial
                        // number later fails to match or validate.
                        opMatch = Regex.Match(powerCmd, _strVersion, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                        if (opMatch.Success)
                        {
                            _version = opMatch.Groups["version"].Value;
                        }

                        opMatch = Regex.Match(powerCmd, _strSerialNumber, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                        if (opMatch.Success)
                        {
                            // _serialNumberOrig is overwritten before validation, so a rejected
                            // serial stays in that field and is what the trace line below prints.
                            _serialNumberOrig = TrimJobInfo(opMatch.Groups["serialNumber"].Value);
                            if (PossibleSerialNumber(_serialNumberOrig))
                            {
                                // The printer classes handle serial numbers differently
                                if (Modeler.GetPrinterClass(modelerType) == Modeler.PrinterClass.TarponClass)
                                {
                                    _serialNumberOrig = FormatTarponClassSerialNumber(_serialNumberOrig);
                                }
                                else
                                {
                                    // All other, with updates, the serial number cmd contains an Entity-prefix, i.e.
                                    // X1-0141D8
                                    // The first two chars are converted to Hex, +
                                    // the remaining conversion from ASCII hex encode to string
                                    _serialNumberOrig = PHModelerFile.AdjustSerialNumber(_serialNumberOrig, modelerType);
                                }

                                // _serialNumberStored is computed from the normalised serial, not
                                // the raw text, and is only updated when the serial passes
                                // validation.
                                _serialNumberStored = Encrypt(_serialNumberOrig, true);

                                // The build is parsed only on this path, so a power-up with an
                                // unusable serial leaves _build unchanged.
                                opMatch = Regex.Match(powerCmd, _strBuild, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                                if (opMatch.Success)
                                {
                                    _build = opMatch.Groups["build"].Value;
                                }

                                // The record has nine pipe-separated fields: stored serial, an
                                // empty field, the timestamp, the event name, then five empty
                                // fields. For example, timestamp 1234 gives the stored serial
                                // followed by ||1234|PowerUp|||||.
                                String delimStr = "|";
                                StringBuilder pduB = new StringBuilder();
                                pduB.Append(this.SN_stored);
                                pduB.Append(delimStr);
                                pduB.Append(delimStr);
                                pduB.Append(powerUpCmdTimeStr);
                                pduB.Append(delimStr);
                                pduB.Append("PowerUp");
                                pduB.Append(delimStr);
                                pduB.Append(delimStr);
                                pduB.Append(delimStr);
                                pduB.Append(delimStr);
                                pduB.Append(delimStr);
                                pduStr = pduB.ToString();
                            }
                            else
                            {
                                Trace.WriteLine(String.Format("MSTraceSystemInfo PowerUpCmd bad serial number [{0}]", this._serialNumberOrig));
                            }
                        }
                        else
                        {
                            Trace.WriteLine(String.Format("MSTraceSystemInfo PowerUpCmd could not match serial number in [{0}]", powerCmd));
                        }
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(String.Format("MSTraceSystemInfo PowerUpCmd exception: [{0}]", ex.Message));
                }

                return pduStr;
            }

            /// <summary>
            /// Handles a power-down command along the same path as a power-up. It refreshes only
            /// the version, relies on the serial fields already set, and emits a PowerDown record
            /// in the same nine-field layout.
            /// </summary>
            public string PowerDownCmd(string powerCmd, long jobLogHWM)
            {
                _powerDownCmds++;
                String pddStr = "";

                try
                {
                    String powerDownCmdTimeStr = "";
                    Match opMatch;

                    String opMatchPhrase = @"powerDownCmd" + _strPowerDownCmd;
                    opMatch = Regex.Match(powerCmd, opMatchPhrase, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (opMatch.Success)
                    {
                        powerDownCmdTimeStr = opMatch.Groups["powerDownCmdTime"].Value;
                    }

                    // Unlike the user pause and resume handlers, a failed timestamp match does not
                    // stop processing here; the empty string is handed to PastHWM.
                    if (PastHWM(powerDownCmdTimeStr, jobLogHWM))
                    {
                        opMatch = Regex.Match(powerCmd, _strVersion, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                        if (opMatch.Success)
                        {
                            _version = opMatch.Groups["version"].Value;
                        }

                        if (PossibleSerialNumber(SN_orig))
                        {
                            String delimStr = "|";
                            StringBuilder pddB = new StringBuilder();
                            pddB.Append(this.SN_stored);
                            pddB.Append(delimStr);
                            pddB.Append(delimStr);
                            pddB.Append(powerDownCmdTimeStr);
                            pddB.Append(delimStr);
                            pddB.Append("PowerDown");
                            pddB.Append(delimStr);
                            pddB.Append(delimStr);
                            pddB.Append(delimStr);
                            pddB.Append(delimStr);
                            pddB.Append(delimStr);
                            pddStr = pddB.ToString();
                        }
                        else
                        {
                            Trace.WriteLine(String.Format("MSTraceSystemInfo PowerDownCmd bad serial number [{0}]", this._serialNumberOrig));
                        }
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(String.Format("MSTraceSystemInfo PowerDownCmd exception: [{0}]", ex.Message));
                }
                return pddStr;
            }

            /// <summary>
            /// Handles a system-pause command and adds the quoted reason text to the record. When
            /// PastHWM accepts the timestamp but the serial is rejected, it returns an empty
            /// string.
            /// </summary>
            public string SystemPauseCmd(string systemPauseStr, long jobLogHWM)
            {
                String opLogStr = "";
                _systemPauseCmds++;

                try
                {
                    String systemPauseCmdTimeStr = "";
                    string reasonTextStr = "unknown";
                    Match opMatch;

                    // Braces and surrounding spaces are optional, so "systemPause {1234}" and
                    // "systemPause 1234" both yield pauseCmdTime 1234.
                    String opMatchPhrase = @"systemPause" + @"\s*\{*(?<pauseCmdTime>\d+)\}*\s*";
                    opMatch = Regex.Match(systemPauseStr, opMatchPhrase, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (opMatch.Success)
                    {
                        systemPauseCmdTimeStr = opMatch.Groups["pauseCmdTime"].Value;
                    }

                    // The greedy .* inside the group captures from the first double quote after
                    // -reason to the last double quote in the whole string, quotes included. For
                    // example, -reason "door open" -x gives "door open" with its quotes. Without a
                    // quoted reason, the value stays "unknown".
                    Regex reasonRegexObj = new Regex(@"-reason\s*(?<reasonText>"".*"")" + ".*", RegexOptions.None, TimeSpan.FromMilliseconds(100));

                    Match reasonMatch = reasonRegexObj.Match(systemPauseStr);
                    if (reasonMatch.Success)
                    {
                        reasonTextStr = reasonMatch.Groups["reasonText"].Value;
                    }

                    if (PastHWM(systemPauseCmdTimeStr, jobLogHWM))
                    {
                        if(PossibleSerialNumber(SN_orig))
                        {
                            String delimStr = "|";
                            StringBuilder opLogB = new StringBuilder();
                            opLogB.Append(this.SN_stored);
                            opLogB.Append(delimStr);
                            opLogB.Append(delimStr);
                            opLogB.Append(systemPauseCmdTimeStr);
                            opLogB.Append(delimStr);
                            opLogB.Append("SystemPause");
                            opLogB.Append(delimStr);
                            opLogB.Append(delimStr);
                            // The reason goes into the sixth field, which power and user records
                            // leave empty, so every record type keeps the same nine fields.
                            opLogB.Append(reasonTextStr);
                            opLogB.Append(delimStr);
                            opLogB.Append(delimStr);
                            opLogB.Append(delimStr);
                            opLogStr = opLogB.ToString();
                        }
                        else
                        {
                            Trace.WriteLine(String.Format("MSTraceSystemInfo SystemPauseCmd bad serial number [{0}]", this._serialNumberOrig));
                        }
                    }

                }
                catch (Exception ex)
                {
                    Trace.WriteLine(String.Format("MSTraceSystemInfo SystemPauseCmd exception: [{0}]", ex.Message));
                }
                return opLogStr;
            }

            /// <summary>
            /// Handles a user-pause command. Unlike the power handlers, when the timestamp pattern
            /// does not match it traces the input and returns an empty string without consulting
            /// PastHWM.
            /// </summary>
            public string UserPauseCmd(string userPauseCmd, long jobLogHWM)
            {
                _userPauseCmds++;
                String upCmdStr = "";

                try
                {
                    String userPauseCmdTimeStr = "";
                    // A match needs only this prefix to appear somewhere in the text, so anything
                    // after the timestamp is ignored; "userPauseCmd {42}." yields 42.
                    String opMatchPhrase = @"userPauseCmd" + @"\s*\{*(?<userPauseCmdTime>\d+)\}*\s*\.*";

                    Match userPauseMatch = Regex.Match(userPauseCmd, opMatchPhrase, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (userPauseMatch.Success)
                    {
                        userPauseCmdTimeStr = userPauseMatch.Groups["userPauseCmdTime"].Value;

                        if (PastHWM(userPauseCmdTimeStr, jobLogHWM))
                        {
                            if (PossibleSerialNumber(SN_orig))
                            {
                                String delimStr = "|";
                                StringBuilder upCmdB = new StringBuilder();
                                upCmdB.Append(this.SN_stored);
                                upCmdB.Append(delimStr);
                                upCmdB.Append(delimStr);
                                upCmdB.Append(userPauseCmdTimeStr);
                                upCmdB.Append(delimStr);
                                upCmdB.Append("UserPause");
                                upCmdB.Append(delimStr);
                                upCmdB.Append(delimStr);
                                upCmdB.Append(delimStr);
                                upCmdB.Append(delimStr);
                                upCmdB.Append(delimStr);
                                upCmdStr = upCmdB.ToString();
                            }
                            else
                            {
                                Trace.WriteLine(String.Format("MSTraceSystemInfo UserPauseCmd bad serial number [{0}]", this._serialNumberOrig));
                            }
                        }
                    }
                    else
                    {
                        Trace.WriteLine(String.Format("MSTraceSystemInfo UserPauseCmd failed to match expression, string: [{0}]", userPauseCmd));
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(String.Format("MSTraceSystemInfo UserPauseCmd exception: [{0}]", ex.Message));
                }

                return upCmdStr;
            }

            /// <summary>
            /// Handles a user-resume command. It emits a UserResume record after the same
            /// timestamp-match, PastHWM and serial checks as UserPause.
            /// </summary>
            public string UserResumeCmd(string userResumeCmd, long jobLogHWM)
            {
                _userResumeCmds++;
                String urCmdStr = "";

                try
                {
                    String userResumeCmdTimeStr;
                    String opMatchPhrase = @"userResumeCmd" + @"\s*\{*(?<userResumeCmdTime>\d+)\}*\s*";

                    Match userResumeMatch = Regex.Match(userResumeCmd, opMatchPhrase, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    if (userResumeMatch.Success)
                    {
                        userResumeCmdTimeStr = userResumeMatch.Groups["userResumeCmdTime"].Value;

                        if (PastHWM(userResumeCmdTimeStr, jobLogHWM))
                        {
                            String jobIDStr;
                            // Every part of the number is optional, so -id followed by non-numeric
                            // text still matches with an empty idText instead of failing. For
                            // example, -id 7.5 gives 7.5 and -id -3 gives -3.
                            opMatchPhrase = @"-id" + @"\s*(?<idText>-?\d*\.?\d*)\s*"; // can be int or decimal, or may be missing
                            userResumeMatch = Regex.Match(userResumeCmd, opMatchPhrase, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                            if (userResumeMatch.Success)
                            {
                                jobIDStr = userResumeMatch.Groups["idText"].Value;
                            }

                            String jobNameStr;
                            // The match needs a whitespace character after the name and any
                            // closing braces, so a -name value at the very end of the string is
                            // not captured.
                            opMatchPhrase = @"-name" + @"\s*\{*(?<nameText>\S*\s?H?R?)\}*\s";  // can be path and file name, or may be missing
                            userResumeMatch = Regex.Match(userResumeCmd, opMatchPhrase, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                            if (userResumeMatch.Success)
                            {
                                jobNameStr = TrimJobInfo(userResumeMatch.Groups["nameText"].Value);
                            }

                            String ownerStr;
                            // Same shape as the name pattern, and the owner text is likewise
                            // passed through TrimJobInfo.
                            opMatchPhrase = @"-owner" + @"\s*\{*(?<ownerText>\S*\s?H?R?)\}*\s"; // can be user and domain, or may be missing
                            userResumeMatch = Regex.Match(userResumeCmd, opMatchPhrase, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                            if (userResumeMatch.Success)
                            {
                                ownerStr = TrimJobInfo(userResumeMatch.Groups["ownerText"].Value);
                            }

                            String layerStr;
                            // "-layer 12.5" yields 12.5, while -layer with no number after it
                            // still matches with an empty capture.
                            opMatchPhrase = @"-layer" + @"\s*(?<layerText>-?\d*\.?\d*)\s*";  // could be integer, decimal, or may be missing
                            userResumeMatch = Regex.Match(userResumeCmd, opMatchPhrase, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                            if (userResumeMatch.Success)
                            {
                                layerStr = userResumeMatch.Groups["layerText"].Value;
                            }

                            String curveStr;
                            opMatchPhrase = @"-curve" + @"\s*(?<curveText>-?\d*\.?\d*)\s*"; // could be integer, decimal, or may be missing
                            userResumeMatch = Regex.Match(userResumeCmd, opMatchPhrase, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                            if (userResumeMatch.Success)
                            {
                                curveStr = userResumeMatch.Groups["curveText"].Value;
                            }

                            // The record carries the stored serial, the timestamp and the event
                            // name UserResume in the same nine-field layout as the pause records.
                            if (PossibleSerialNumber(SN_orig))
                            {
                                String delimStr = "|";
                                StringBuilder urCmdB = new StringBuilder();
                                urCmdB.Append(this.SN_stored);
                                urCmdB.Append(delimStr);
                                urCmdB.Append(delimStr);
                                urCmdB.Append(userResumeCmdTimeStr);
                                urCmdB.Append(delimStr);
                                urCmdB.Append("UserResume");
                                urCmdB.Append(delimStr);
                                urCmdB.Append(delimStr);
                                urCmdB.Append(delimStr);
                                urCmdB.Append(delimStr);
                                urCmdB.Append(delimStr);
                                urCmdStr = urCmdB.ToString();
                            }
                            else
                            {
                                Trace.WriteLine(String.Format("MSTraceSystemInfo UserResumeCmd bad serial number [{0}]", this._serialNumberOrig));
                            }
                        }
                    }
                    else
                    {
                        Trace.WriteLine(String.Format("MSTraceSystemInfo UserResumeCmd failed to match expression, string: [{0}]", userResumeCmd));
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(String.Format("MSTraceSystemInfo UserResumeCmd exception: [{0}]", ex.Message));
                }

                return urCmdStr;
            }
        }
        #endregion
    }
}
