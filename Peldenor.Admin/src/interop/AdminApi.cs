using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using NLog;
using Telnedex;
using Telnedex.DirectoryStructure;
using Telnedex.Exceptions;
using Telnedex.Extensions;
using Telnedex.Model;

namespace Peldenor.Admin.interop
{
    /// <summary>
    /// Provides API to Brisavia' admin functionality.
    /// </summary>
    public class AdminApi
    {
        #region private members
        /// <summary>
        /// Shared by all instances, so log lines from every printer land in the same "AdminAPI"
        /// logger.
        /// </summary>
        private static readonly Logger ApiLog = LogManager.GetLogger("AdminAPI");

        /// <summary>
        /// The doubled braces are escapes for string.Format and produce literal braces, which makes
        /// the modeler name one braced argument even when it contains spaces or dots.
        /// </summary>
        private const string SetCurrentModeler = "setVar currentModeler {{{0}}}";
        private const string UpdateAdminStatus = "updateAdminStatus"; // Refresh admin status text box and status icon.
        private const string AdminAddPrinter =
            "adminAddPrinter {{{0}}} {{{1}}} {{{2}}} {{{3}}} {{{4}}} {{{5}}}";

        /// <summary>
        /// Argument order is hour, minute, second, day, month, year; the zone variant adds the time
        /// zone as the seventh argument.
        /// </summary>
        private const string SetAdminModelerTime = "setAdminModelerTime {0} {1} {2} {3} {4} {5}";
        private const string SetAdminModelerTimeWithZone = "setAdminModelerTimeWithZone {0} {1} {2} {3} {4} {5} {6}";

        private const string EstablishConnection = "establishConnection";

        private const string UsesTimeZone = "usesTimeZone";   // Does it support the setting of time zone along with time?
        private const string AdminDuluthTimeData = "adminDuluthTimeData";

        /// <summary>
        /// Sets the allowed modeler types and saves the result into a global in a single command
        /// string, so the result needs the longer buffer.
        /// </summary>
        private const string PrinterListCmd =
            "varedit modelerType -modes {{{0}}}; " +
            "setGlobal saveModelerTypeModes [vardata modelerType -modes];";

        private const int CmdResultLen = 200;
        private const int CmdResultLongLen = 2048;
        internal const string UnmHiddenCmdErrMsg = "unmHiddenCmdErrMsg";
        /// <summary>
        /// Built once; clearing this variable before each command keeps an earlier error message
        /// from being read as the result of a later command.
        /// </summary>
        private static readonly string ResetUnmHiddenCmdErrMsg = SetVariableCmd(UnmHiddenCmdErrMsg, "");

        private readonly bool _sideBySide;
        #endregion

        #region exposed admindll.dll methods
        /// <summary>
        /// Handles admin argument processing when run as a separate application.
        /// </summary>
        /// <param name="argc">Number of arguments passed to program.</param>
        /// <param name="argv">Array of strings, one is the reference to the program.</param>
        /// <returns>0 - success; -1 - failed.  1 - loaded OK but did not connect.</returns>
        [DllImport("admindll.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int adminMain(int argc, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr, SizeParamIndex = 0)] string[] argv);

        /// <summary>
        /// Use this API to run any admin command.
        /// </summary>
        /// <param name="wcCmd">Admin command - see admindll\Translator.cs.</param>
        /// <param name="wcResult">Result buffer.</param>
        [DllImport("admindll.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void doAdminCmd(string wcCmd, StringBuilder wcResult, int nResultLength);

        /// <summary>
        /// Reads admin property.
        /// </summary>
        /// <param name="wcInputName">Admin property name.</param>
        /// <param name="wcOutputString">Property value.</param>
        [DllImport("admindll.dll", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void getAdminString(string wcInputName, StringBuilder wcOutputString, int length);

        /// <summary>
        /// Used only when admindll is run separately as admin.exe.
        /// </summary>
        [DllImport("admindll.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void adminExit();

        #endregion
        #region Admin dll Helpers
        private string VarData(string varName, string type)
        {
            // Returns at most CmdResultLen characters of the value.
            return DoAdminCommand(string.Format(CultureInfo.InvariantCulture, "vardata {0} -{1}", varName, type), CmdResultLen);
        }


        internal void PutAdminStringGlobal(string varName, string value)
        {
            // The value is wrapped in double quotes without escaping, so a value that itself
            // contains a quote changes the command text.
            string wcCmd = string.Format(CultureInfo.InvariantCulture, "setGlobal {0} \"{1}\"", varName, value);
            DoAdminCommand(wcCmd, CmdResultLen);
        }

        /// <summary>
        /// The native side receives the buffer capacity, so a longer value comes back cut to strLen
        /// characters.
        /// </summary>
        internal string GetAdminString(string wcInputName, int strLen = CmdResultLen)
        {
            var result = new StringBuilder(strLen);
            getAdminString(wcInputName, result, result.Capacity);
            return result.ToString();
        }

        private void ResetUnmHiddenCmdError()
        {
            DoAdminCommandInternal(ResetUnmHiddenCmdErrMsg, CmdResultLen);
        }

        private static string SetVariableCmd(string varName, string value)
        {
            return string.Format(CultureInfo.InvariantCulture, "set {0} \"{1}\"", varName, value);
        }

        private string DoAdminCommandInternal(string command, int strLen = CmdResultLen)
        {
            var result = new StringBuilder(strLen);
            // The capacity is passed as the length limit so the native code cannot write past the
            // managed buffer.
            doAdminCmd(command, result, result.Capacity);
            return result.ToString();
        }

        private string DoAdminCommand(string command, int strLen = CmdResultLen)
        {
            // Clearing the hidden error first means any error text read afterwards belongs to this
            // command.
            ResetUnmHiddenCmdError();
            return DoAdminCommandInternal(command, strLen);
        }
        #endregion

        #region constructor
        internal AdminApi(bool sideBySideMode)
        {
            _sideBySide = sideBySideMode;
            // Loading with adminMain happens only here, so in side-by-side mode the library must
            // already be running in the process.
            if (!sideBySideMode)  // In side-by-side mode admin is already loaded.
            {
                // admindll.dll is now compiled to support both client-server and side by side.
                // Needs -nographics to work without Peldenor.exe running (2566)
                // Also needs to be added manually (after Monitor)
                // [HKEY_CURRENT_USER\Software\Brisavia\Peldenor\debug\ToolRegistry\]
                // "Admin"=dword:00000010  
                // "Admin-args"="-nographics -interop"

                string[] args = { "admin", "-nographics", "-interop" };
                // The return code is ignored, so a failed load only shows up later, when commands
                // start failing.
                adminMain(args.Length, args);
                ApiLog.Info(CultureInfo.InvariantCulture,
                    "STRATADATADIR, after adminMain(): {0}", ProductDirectory.GetStrataDataDir());
            }
        }

        /// <summary>
        /// Side-by-side mode allows us to talk to multiple printers simultaneously, but some of our necessary
        /// interactions with non-side-by-side printers forces us to exclude use of side-by-side mode.
        /// </summary>
        public bool SideBySideMode => _sideBySide;
        #endregion

        #region API Methods

        /// <summary>
        /// Run once to populate the application wide static variables that track modeler information.
        /// </summary>
        internal bool InitModelerList(string cbValues)
        {
            ApiLog.Info($"InitModelers() --- valid printer types are:'{cbValues}'");
            // Returns false and sends nothing in side-by-side mode.
            if (!_sideBySide)
            {
                string args = string.Format(CultureInfo.InvariantCulture,PrinterListCmd, cbValues);
                string res = DoAdminCommand(args, CmdResultLongLen);
                ApiLog.Info(CultureInfo.InvariantCulture, "InitModelers:" + res);
                return true;
            }
            return false;
        }

        /* now does all the info gathering from existing printer */
        private void ConnectToPrinter(IPAddress ip, PrinterType printerType)
        {
            /* Bypass the TrueType checker */
            PutAdminStringGlobal("varValidationPassed", "true");

            string modeler = ip.ToString();

            // The IP string fills the name, address and a third field, and the other two fields
            // are blank; any non-empty reply counts as a failure.
            string res = DoAdminCommand(string.Format(AdminAddPrinter, modeler, printerType.Name(), modeler, "", modeler, ""),
                CmdResultLen);
            if (res != "")
            {
                throw new InteropException("Failed to initialize modeler at " + modeler + ": " + res);
            }

            // Selects the modeler just added, so the following connect and status commands act on
            // it.
            DoAdminCommand(string.Format(SetCurrentModeler, modeler), CmdResultLen);

            res = DoAdminCommand(EstablishConnection, CmdResultLen);
            if (res != "")
                throw new InteropException("Failed to connect to modeler at " + modeler + ": " + res);

            /* 24886 and 27576 - without updateAdminStatus the printer type that was on disk before connecting is retained. */
            string updateStatusRes = DoAdminCommand(UpdateAdminStatus, CmdResultLen);
            if (updateStatusRes != "")
                throw new InteropException("Failed to UpdateAdminStatus " + ip + ": " + updateStatusRes);
        }

        private bool ConnectedPrinterHasTimeZone(PrinterType printerType)
        {
            // These three models are always treated as zone-capable without asking; for any other
            // model the flag is read after connecting, and only a case-insensitive "true" counts.
            return
                printerType == PrinterType.f900
                || printerType == PrinterType.hana
                || printerType == PrinterType.paia
                || DoAdminCommand("set usesTimeZone", CmdResultLen).ToLower() == "true"; // 31730 - New field need to reconnect to get this state
        }

        public void GetPrinterTime(IPAddress ip, PrinterType printerType, out DateTime time, out bool hasTimeZone)
        {
            // Connecting first is required, because the time data and the zone flag are read from
            // the modeler that is currently selected.
            ConnectToPrinter(ip, printerType);

            hasTimeZone = ConnectedPrinterHasTimeZone(printerType);
            string sTime = DoAdminCommand("set adminDuluthTimeData", CmdResultLen);

            // 'sTime' returns something like "22:37:00,26 April 2019", from which the printer time can be constructed
            if (!DateTime.TryParse(sTime, CultureInfo.InvariantCulture, DateTimeStyles.None, out time))
            {
                ApiLog.Error("Error trying to parse date time value:" + sTime);
                throw new FormatException("Invalid format:" + sTime);
            }
        }

        private void SetPrinterTimeWithTimezone(IPAddress ip, PrinterType printerType, DateTime time, string olsonTimeZone)
        {
            ConnectToPrinter(ip, printerType);

            string res;
            // A zone-capable printer needs a zone and receives the zone command; any other printer
            // receives only the time and ignores the zone argument.
            if (ConnectedPrinterHasTimeZone(printerType))
            {
                // For these printers a blank zone is rejected rather than sending the time on its
                // own.
                if (string.IsNullOrWhiteSpace(olsonTimeZone))  // 35685
                {
                    throw new Exception(
                        $"Must specify time zone for printers of type {printerType.Name()}");
                }
                res = DoAdminCommand(
                    string.Format(SetAdminModelerTimeWithZone, time.Hour, time.Minute, time.Second, time.Day, time.Month, time.Year, olsonTimeZone),
                    CmdResultLen);
            }
            else
            {
                res = DoAdminCommand(
                    string.Format(SetAdminModelerTime, time.Hour, time.Minute, time.Second, time.Day, time.Month, time.Year),
                    CmdResultLen);
            }

            // Any non-empty reply from the set command is treated as an error message.
            if (res != "")
            {
                throw new Exception("Failed to set printer time: " + res);
            }
        }

        /// <summary>
        /// Set the time on printer.  To be able to set the timeZone, you must provide one of the supported timeZones (TimeZoneInfo.GetSystemTimeZones().Select(i => i.StandardName))
        /// </summary>
        /// <param name="ip">the ip address of printer</param>
        /// <param name="timeZone">Pass null to set printer time without timezone</param>
        public void SetPrinterTime(IPAddress ip, PrinterType printerType, DateTime time, string timeZone)
        {
            string olsonTimeZone = null;

            // A null or blank name means the time is sent with no zone.
            if (!string.IsNullOrWhiteSpace(timeZone))
            {
                // The match is exact and case-sensitive against StandardName, and it takes the
                // first system zone with that name.
                var tz = TimeZoneInfo.GetSystemTimeZones().FirstOrDefault(info => info.StandardName.Equals(timeZone));
                if (null == tz) throw new ArgumentException("Unknown time zone name");  // 35685 - used to fall back to UTC

                // Only whole hours are kept, so a +5:30 offset becomes 5 and the half hour is
                // dropped.
                int offsetHours = tz.GetUtcOffset(time).Hours;

                // The sign is reversed: for UTC+2 the value becomes -2 and the zone string becomes
                // "Etc/GMT-2"; UTC-5 gives "Etc/GMT+5", and a zero offset gives "Etc/GMT+0".
                offsetHours *= -1;  // Because the printer wants it this way
                olsonTimeZone = string.Format("Etc/GMT{0}{1}", offsetHours < 0 ? "" : "+", offsetHours);
            }
            SetPrinterTimeWithTimezone(ip, printerType, time, olsonTimeZone);
        }
        #endregion
    }
}
