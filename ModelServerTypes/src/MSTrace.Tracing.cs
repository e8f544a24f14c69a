/*
 * Formats timestamped, thread-tagged trace lines and sends them through System.Diagnostics.Trace,
 * gated by a global _On flag and by named TraceSwitch entries kept in the sorted list _swList. It
 * also writes error reports with exception and stack details, builds the log file path while
 * pruning old logs, and queries WMI for human-readable or '|'-delimited hardware summaries. It
 * reads statistics files made of `set ::stats...` lines into five sorted lists and merges two such
 * snapshots. Initialization is lazy: DoWriteLine and Fail call pvtDoInit while _Initialized is
 * false. _currDay is shared by pvtLogFilePath and DoWriteLine to decide when a date banner is due.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Globalization;
using System.Reflection;
using System.Management;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
//
namespace ModelServerTypes
{
	public partial class MSTrace 
	{
		//
		// C# equivalent to TCL csv / dict csv
		//
		private static void DebugDumpWithInternalDelims(StreamWriter sw, string sTextToDump)
		{
			// Appends the text and one '|' with no escaping, so a '|' inside sTextToDump becomes
			// an extra field boundary for anything that splits this output.
			char cDelim = '|';
			//
            sw.Write(String.Format("{0}{1}", sTextToDump, cDelim)); 
		}
		//
		public static void AddSwitch(string sName, string sDescription)
		{
			// TraceSwitch takes its level from the application's configured switch of the same
			// name; with no such entry it stays Off, and messages sent through it are dropped.
			TraceSwitch tsNew = new TraceSwitch(sName,sDescription);
			// SortedList.Add throws ArgumentException on a duplicate key, so each switch name can
			// be registered once; WriteLine(string, string, MSTLev) finds switches by this key.
			_swList.Add(sName,tsNew);
		}
		//
		public static void WriteLine(TraceSource tSource, TraceEventType etype, string sMsg)
		{
			// The TraceSource only decides whether to write; the text goes to the global Trace
			// listeners, not to the source's own listeners, and it skips the _On flag and the
			// timestamp prefix that DoWriteLine adds.
			if (tSource.Switch.ShouldTrace(etype))
			{
				Trace.WriteLine(sMsg);
			}
		}
		//
		private static void DoWriteLine(string sPrefix, string sMsg)
		{
			// pvtDoInit is given the assembly holding this code (GetExecutingAssembly), not the
			// calling program's assembly.
			if (!_Initialized)
			{
				pvtDoInit(Assembly.GetExecutingAssembly());
			}
			// This check comes after initialization, so a change to _On made during pvtDoInit
			// already applies to the first line.
			if (!_On)
			{
				return;
			}
			//
			int iManagedThreadId = Thread.CurrentThread.ManagedThreadId;
			//
			StringBuilder sb = new StringBuilder();
			//
			DateTime dt = DateTime.Now;
			//
			// If day has changed, emit a date change announcement
			//
			if (dt.Date != _currDay.Date)
			{
				// _currDay holds the day of the last banner, or the log file's creation time. A
				// line at 23:59:59.900 followed by one at 00:00:00.100 gets a banner between them,
				// and updating _currDay keeps it to one banner per day change.
				Trace.Write(DumpDateInfo(dt));
				//
				_currDay = dt;
			}
			//
			sb.AppendFormat("{0} | ",dt.ToString("HH:mm:ss.fff"));
			//
			if (!sPrefix.Equals(""))
			{
				// Only non-empty prefixes are written, each followed by a colon. The switch
				// overload passes the switch name here, and the plain overloads pass "".
				sb.AppendFormat("{0}:",sPrefix);
			}
			//
			sb.AppendFormat("[{0}] ",Convert.ToString(iManagedThreadId));
			// Example result: "14:03:07.512 | Net:[7] connected", or "14:03:07.512 | [7]
			// connected" with no prefix.
			sb.Append(sMsg);
			// The whole line goes out in one Trace.WriteLine call, so listeners receive it as a
			// single entry.
			Trace.WriteLine(sb.ToString());
		}
		//
		public static void WriteLine(string sMsg)
		{
			// No switch is involved, so only _On decides whether this is written.
			DoWriteLine("",sMsg);
		}
		//
		public static void WriteLine(object val)
		{
			// val.ToString() is called directly, so a null argument throws NullReferenceException.
			DoWriteLine("", val.ToString());
		}
		//
		public static void WriteLine(string sSwitch, string sMsg)
		{
			// With no level given the message counts as Verbose, so it appears only when the
			// switch is set to its most detailed level.
			WriteLine(sSwitch, sMsg, MSTLev.Verbose);
		}
		//
		public static void WriteLine(string sSwitch, string sMsg, MSTLev level)
		{
			if (!_On)
			{
				// _On is read before any initialization has run; the static constructor sets it
				// true, so the first call reaches DoWriteLine, which then initializes.
				return;
			}
			//
			int i = _swList.IndexOfKey(sSwitch);
			//
			if (i >= 0)
			{
				// Names never registered (i < 0) are dropped silently. Otherwise the switch's
				// TraceLevel is compared as an integer with the integer value of level, and the
				// message passes when the switch's number is at least the requested one. A switch
				// at Info (3) passes any request whose MSTLev value is 3 or less.
				if ((int)(((TraceSwitch)_swList.GetByIndex(i)).Level) >= (int)level)
				{
					DoWriteLine(sSwitch, sMsg);
				}
			}
        }
		//
		public static void Fail(string sMsg, Exception exc)
		{
			// Same lazy initialization and _On gate as DoWriteLine, but no switch is checked, so
			// errors are written whenever tracing is on. The report is framed by 80 '=' characters
			// and holds, in order: a header with the thread id, the full date-time, exception
			// details if any, the current stack and local disk details.
			if (!_Initialized)
			{
				pvtDoInit(Assembly.GetExecutingAssembly());
			}
			if (!_On)
			{
				return;
			}
			//
			int iManagedThreadId = Thread.CurrentThread.ManagedThreadId;
			//
			Trace.WriteLine(new string('=', 80));
			//
			Trace.WriteLine(string.Format("** ERROR on thread [{0}] **   {1}", iManagedThreadId.ToString(), sMsg));
			//
			Trace.WriteLine(string.Format("{0}", DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss.fff")));
			//
			if (exc != null)
			{
				// The exception's ToString carries its type, message, inner exceptions and the
				// stack where it was thrown. The Environment.StackTrace below shows the path to
				// this Fail call, which differs when the exception was caught further up.
				Trace.WriteLine("-- Exception info & stack -----------------------");
				//
				Trace.WriteLine(exc.ToString());
			}
			//
			Trace.WriteLine("-- Environment.StackTrace -----------------------");
			//
			Trace.WriteLine(System.Environment.StackTrace.ToString());
			//
			Trace.Write(DumpDiskSpace());
			//
			Trace.WriteLine(new string('=', 80));
		}
		//
		public static void Fail(Exception exc)
		{
			// The message is empty, but the header still names the thread.
			Fail("", exc);
		}
		//
		public static void Fail(string sMsg)
		{
			// A null exception drops only the exception section; the stack trace and disk dump are
			// still written.
			Fail(sMsg, null);
		}
		//
		private static string pvtLogFilePath(Assembly assem, out string sFilenamePart, out DateTime creDateTime)
		{
			//
			// DebugViewPro uses the logical form of these strings, with the UNC server name 
			// and the physical drive letter & path replaced with their logical counterparts
			//
			DirectoryInfo dInfo = new DirectoryInfo(assem.Location);
			//
			// Log directory is in the 'physical' (unfortunately) parallel location
			//
			string sDirName = Path.Combine(dInfo.Parent.Parent.FullName, "LogFiles");
			//
			dInfo = new DirectoryInfo(sDirName);
			//
			if (!dInfo.Exists)
			{
				// The directory is created when absent. The DirectoryInfo built from the
				// assembly's file path treats the file as the last segment, so Parent.Parent is
				// the folder above the executable's folder: for X:\A\bin\Tool.exe the logs go to
				// X:\A\LogFiles.
				dInfo.Create();
			}
			//
			// Get the filename part (it will have a .exe extension)
			//
			FileInfo fInfo = new FileInfo(assem.Location);
			//
			sFilenamePart = fInfo.Name;
			//
			// Find comma in the name
			//
			int i = assem.FullName.IndexOf(',');
			//
			string sFilenameTemp;
			//
			if (i == -1)
			{
				sFilenameTemp = "ModelServerTypes";
			}
			else
			{
				// Assembly.FullName has the form "Name, Version=..., Culture=...,
				// PublicKeyToken=...", so the text before the first comma is the simple name used
				// as the log file prefix. The fixed prefix is used only when no comma is found.
				sFilenameTemp = assem.FullName.Substring(0, i);
			}
			//
			StringBuilder sb = null;
			//
			try
			{
				//
				// Construct a regexp for all files
				//
				FileSystemInfo[] finfos = dInfo.GetFileSystemInfos(String.Format("{0}-*.log", sFilenameTemp));
				//
				int iNumDaysToKeep;
				//
				try
				{
					// A missing key makes AppSettings return null, and int.Parse(null) throws, as
					// it does for non-numeric text; both cases fall back to 5 days.
					iNumDaysToKeep = int.Parse(ConfigurationManager.AppSettings["NumDaysToKeepLogFiles"]);
				}
				catch
				{
					//
					// Default
					//
					iNumDaysToKeep = 5;
				}
				//
				DateTime dtNow = DateTime.Now;
				//
				foreach (FileSystemInfo finfo in finfos)
				{
					// TimeSpan.Days is truncated to whole days, so with 5 a file last written 5
					// days 23 hours ago is kept and one written 6 days ago is deleted. Any error
					// while listing or deleting ends pruning through the empty catch, but a path
					// is still returned.
					if (dtNow.Subtract(finfo.LastWriteTime).Days > iNumDaysToKeep)
					{
						// After pruning, the new file name is <name>-yyMMdd-HHmmss.log. Its
						// creation time also seeds _currDay, so DoWriteLine shows no date banner
						// until the day changes.
						finfo.Delete();
					}
				}
			}
			catch
			{
			}
			//
			// Append current time to form a unique name
			//
			creDateTime = DateTime.Now;
			//
			_currDay = creDateTime;
			//
			sb = new StringBuilder(string.Format("{0}-{1}-{2}.log",
				sFilenameTemp,
				creDateTime.ToString("yyMMdd"),
				creDateTime.ToString("HHmmss")));
			//
			return Path.Combine(sDirName, sb.ToString());
		}
		//
		private static bool pvtTextWriterTraceListenerPresent(TraceListenerCollection coll)
		{
			//
			bool boolPresent = false;
			//
			IEnumerator ie = coll.GetEnumerator();
			//
			while (ie.MoveNext() && !boolPresent)
			{
				// Uses an exact type match, so listeners derived from TextWriterTraceListener are
				// not counted; the loop condition stops at the first match.
				if (ie.Current.GetType() == typeof(TextWriterTraceListener))
				{
					boolPresent = true;
				}
			}
			//
			return boolPresent;
		}
        //
        public static string DumpDiskSpace()
		{
			//
			ManagementClass mc = new ManagementClass("Win32_LogicalDisk");
			//
			ManagementObjectCollection moc = mc.GetInstances();
			//
			Trace.WriteLine("-- Local Disk information -----------------------");
			//
			StringBuilder sb = new StringBuilder();
			//
			foreach (ManagementObject mo in moc)
			{
				// Only instances whose DriveType is 3 (a local disk in WMI's numbering) are
				// listed. The section header above is sent straight to Trace during this call and
				// is not part of the returned text.
				StringBuilder sb1 = new StringBuilder();
				//
				if (((uint)mo["DriveType"]) == (uint)3)
				{
					// Each disk gives one line, e.g. "Data (D:) - FileSystem=[NTFS], Size=931.51
					// GB, FreeSpace=120.00 GB, ".
					sb1.AppendFormat("{0} ({1}) - ", mo["VolumeName"], mo["Name"]);
					//
					sb1.AppendFormat("FileSystem=[{0}], ", mo["FileSystem"]);
					//
					sb1.AppendFormat("Size={0}, ", pvtFriendlySize((ulong)mo["Size"]));
					//
					sb1.AppendFormat("FreeSpace={0}, ", pvtFriendlySize((ulong)mo["FreeSpace"]));
					//
					sb.AppendFormat("{0}\n",sb1.ToString());
				}
			}
			// Returns one '\n'-terminated line per listed disk, or "" when there are none.
			return sb.ToString();
		}
		//
		public static string DumpProcessorInfo()
		{
			//
			ManagementClass mc = new ManagementClass("Win32_Processor");
			//
			ManagementObjectCollection moc = mc.GetInstances();
			//
			StringBuilder sb = new StringBuilder();
			//
			foreach (ManagementObject mo in moc)
			{
				// Writes one line per processor instance: description, manufacturer, MaxClockSpeed
				// in MHz, and the trimmed Name in parentheses.
				StringBuilder sb1 = new StringBuilder("--   Processor: ");
				//
				sb1.AppendFormat((string)mo["Description"]);
				sb1.AppendFormat(" {0}", (string)mo["Manufacturer"]);
				//
				UInt32 u32Speed = (UInt32)mo["MaxClockSpeed"];
				//
				sb1.AppendFormat(" ~{0} Mhz", u32Speed.ToString());
				//
				string sName = (string)mo["Name"];
				//
				sb1.AppendFormat(" ({0})", sName.Trim());
				//
				sb.AppendFormat("{0}\n", sb1.ToString());
			}
			//
			return sb.ToString();
		}
		//
		public static string DumpProcessorInfo2()
		{
			//
			// Return '|'-delimited string with information about the system
			//
			StringBuilder sb = new StringBuilder("");
			//
			UInt32 cw = 0;
			//
			const UInt32 iNumItems = 5;
			//
			try
			{
				//
				sb.AppendFormat("{0}|", Environment.ProcessorCount.ToString(CultureInfo.InvariantCulture));
				//
				cw++;
				//
				ManagementClass mc = new ManagementClass("Win32_Processor");
				//
				foreach (ManagementObject mo in mc.GetInstances())
				{
					//
					sb.AppendFormat("{0}|", (string)mo["Description"]);
 					//
					cw++;
					//
                    sb.AppendFormat("{0}|", (string)mo["Manufacturer"]);
					//
					cw++;
					//
					UInt32 u32Speed = (UInt32)mo["MaxClockSpeed"];
					//
                    sb.AppendFormat("{0}|", u32Speed.ToString(CultureInfo.InvariantCulture));
					//
					cw++;
					//
					string sName = (string)mo["Name"];
					//
                    sb.AppendFormat("{0}|", sName.Trim());                    
                    //
					cw++;
					//
					break;
				}
			}
			catch
			{
			}
			//
			for (int i=0; i < (int)(iNumItems - cw); i++)
			{
				// cw counts the fields written so far, and the loop pads with '|' up to five
				// fields. A WMI failure right after the processor count gives "8|" plus four '|'
				// characters, so consumers always see five fields. Only the first processor
				// instance is read because of the break.
				sb.Append('|');
			}
			//
			return sb.ToString();
		}
		//
		public static string DumpGraphicsCardInfo()
		{
			//
			// Return '|'-delimited string with information about the video displays (numbered 1..x)
			//
			StringBuilder sb = new StringBuilder("");
			//
			try
			{
				//
				ManagementClass mc = new ManagementClass("Win32_VideoController");
				//
				ManagementObjectCollection moc = mc.GetInstances();
				//
				int i = 1;
				//
				object val;
				//
				foreach (ManagementObject mo in moc)
				{
					//
					sb.AppendFormat("=={0}|", i.ToString());
					// Each adapter adds a "==n|" marker numbered from 1, then eight fields, so the
					// field count grows with the number of adapters. Missing values become "?" or
					// 0. AdapterRAM is turned into MiB by two integer divisions: 4,294,967,295
					// bytes gives 4095. An exception returns whatever text was built up to that
					// point.
					i++;
					//
					val = mo["DriverVersion"];
					//
					sb.AppendFormat("{0}|", val == null ? "?" : (string)val);
					//
					val = mo["AdapterRAM"];
					//
					sb.AppendFormat("{0}|", val == null ? 0 : (uint)mo["AdapterRAM"] / 1024 / 1024);
					//
					val = mo["CurrentHorizontalResolution"];
					//
					sb.AppendFormat("{0}|", val == null ? 0 : (uint)val);
					//
					val = mo["CurrentVerticalResolution"];
					//
					sb.AppendFormat("{0}|", val == null ? 0 : (uint)val);
					//
					val = mo["CurrentBitsPerPixel"];
					//
					sb.AppendFormat("{0}|", val == null ? 0 : (uint)val);
					//
					val = mo["CurrentRefreshRate"];
					//
					sb.AppendFormat("{0}|", val == null ? 0 : (uint)val);
					//
					val = mo["Name"];
					//
					sb.AppendFormat("{0}|", val == null ? "?" : (string)val);
					//
					val = mo["Description"];
					//
					sb.AppendFormat("{0}|", val == null ? "?" : (string)val);
				}
			}
			catch
			{
			}
			//
			return sb.ToString();
		}
		//
		public static string DumpSystemInfo()
		{
			//
			ManagementObject mo = new ManagementObject(string.Format("Win32_ComputerSystem.Name=\"{0}\"",Dns.GetHostName()));
			//
			StringBuilder sb = new StringBuilder();
			//
			sb.AppendFormat("--   Model: {0}\n",(string)mo["Model"]);
			// Win32_ComputerSystem is looked up by the DNS host name as its key. With no try block
			// here, WMI or cast errors reach the caller, unlike in DumpSystemInfo2.
			sb.AppendFormat("--   Type: {0}\n", (string)mo["SystemType"]);
			//
			UInt64 u64Amt = (UInt64)mo["TotalPhysicalMemory"];
			//
			sb.AppendFormat("--   Physical Memory: {0}\n",pvtFriendlySize(u64Amt));
			//
			return sb.ToString();
		}
		//
		public static string DumpSystemInfo2()
		{
			//
			StringBuilder sb = new StringBuilder("");
			//
            uint cw = 0;
			//
			try
			{
				//
				ManagementObject mo = new ManagementObject(string.Format("Win32_ComputerSystem.Name=\"{0}\"",Dns.GetHostName()));
				//
                sb.AppendFormat("{0}|", (string)mo["Model"]);
				// The fields are model, system type and friendly memory size, each followed by
				// '|'.
				cw++;
                sb.AppendFormat("{0}|", (string)mo["SystemType"]);
				cw++;

				//
				UInt64 u64Amt = (UInt64)mo["TotalPhysicalMemory"];
				//
                sb.AppendFormat("{0}|", pvtFriendlySize(u64Amt));
				// No padding follows, so a failure part-way returns fewer than three fields, down
				// to an empty string.
				cw++;
			}
			catch
			{
			}
			//
			return sb.ToString();
		}
		//
		private static string pvtFriendlySize(UInt64 sizeBytes)
		{
			//
            // MiB (Base 2) : 1,024^n
			//
			StringBuilder sb = new StringBuilder();
			//
			Single fs = (Single)sizeBytes;
			//
			if (fs < 1024)
			{
				// The value is converted to Single, which keeps about 7 significant digits, then
				// scaled by powers of 1024. Each bound is exclusive: exactly 1024 bytes shows as
				// "1.00 KB", and 1536 shows as "1.50 KB". The f2 format follows the current
				// culture's decimal separator.
				sb.AppendFormat("{0:f2} Bytes",fs);
			}
			else if (fs < 1048576/*Mega*/)
			{
				sb.AppendFormat("{0:f2} KB",fs/(1024/*Kilo*/));
			}
			else if (fs < 1073741824/*Giga*/)
			{
				sb.AppendFormat("{0:f2} MB",fs/(1048576/*Mega*/));
			}
			else if (fs < 1099511627776/*Tera*/)
			{
				// Example: 5,368,709,120 bytes is at least 1024^3 and below 1024^4, so it prints
				// as "5.00 GB".
				sb.AppendFormat("{0:f2} GB",fs/(1073741824/*Giga*/));
			}
			else
			{
				sb.AppendFormat("{0:f2} TB",fs/(1099511627776/*Tera*/));
			}
			//
			return sb.ToString();
		}
		//
		public static string DumpDateInfo(DateTime date)
		{
			// Builds a three-line banner: 50 dashes, the long date in "dddd, dd-MMM-yyyy" form
			// using the current culture's names, then 50 dashes again.
			StringBuilder sb = new StringBuilder();
			//
            sb.AppendFormat(string.Format("{0}\n", new string('-', 50)));
            sb.AppendFormat(string.Format("         Date: {0}\n", date.ToString("dddd, dd-MMM-yyyy")));
            sb.AppendFormat(string.Format("{0}\n", new string('-', 50)));
			//
			return sb.ToString();
		}
		//
		public static bool HasMatchingBraces(string input)
		{
			// level tracks the current nesting depth. "{a}{b}" runs 1,0,1,0 and returns true. "}{"
			// returns false at its first character. "{{}" ends at 1 and returns false. An empty
			// string returns true.
			int level = 0;
			//
			foreach (char ch in input)
			{
				if (ch == '{')
				{
					level++;
				}
				else if (ch == '}' && --level < 0)
				{
					return false;
				}
			}
			//
			return (level == 0);
		}
		//
		// Statistics info
		//
		public static void ExtractIStat(string fname, out SortedList[] ilist)
		{
			// ilist is null until the lists exist, so an early exception leaves the out value
			// null. After that point callers always get all five lists, empty when the file is
			// missing.
			ilist = null;
			//
			try
			{
				//
				SortedList opList = new SortedList();
				//
				SortedList cmdList = new SortedList();
				//
				SortedList subList = new SortedList();
				//
				SortedList varList = new SortedList();
				//
				SortedList statList = new SortedList();
				//
				ilist = new SortedList[_StatCategories];
				//
				ilist[(int)EstatList.Op] = opList;
				//
				ilist[(int)EstatList.Cmd] = cmdList;
				//
				ilist[(int)EstatList.Sub] = subList;
				//
				ilist[(int)EstatList.Var] = varList;
				//
				ilist[(int)EstatList.Stat] = statList;
				//
				if (!File.Exists(fname))
				{
					return;
				}
				//
				StreamReader sR = new StreamReader(fname);
				//
				string sFileContents = sR.ReadToEnd();
				//
				sR.Close();
				//
				string[] patterns = {
                     @"set ::statsOp\((?<OpName>\w+)\)\s+\{(?<OpCount>\p{N}+)\};",
					 //
					 @"set ::statsCmd\((?<CmdName>\w+)\)\s+\{(?<CmdCount>\p{N}+)\};",
					 //
					 @"set ::statsSubcmd\((?<SubcmdName>\w+)\)\s+\{(?<SubcmdList>[\w\s]+)\};",
					 //
					 @"set ::statsVar\((?<VarName>[\w\:]+)\)\s+\{(?<VarCount>\p{N}+)\};",
					 //
					 @"set ::stats\((?<StatName>\w+,\w+)\)\s+\{(?<StatVal>[\+\-\.eE0-9]+)\};"
				 };
				//
                string[] keys = { "OpName", "CmdName", "SubcmdName", "VarName", "StatName" };
				//
				string[] vals = { "OpCount", "CmdCount", "SubcmdList", "VarCount", "StatVal" };
				//
				for (int j = 0; j < patterns.Length; j++)
				{
					// Pattern j fills ilist[j], so patterns, keys and vals must stay in the same
					// order as the list slots. Example: "set ::statsOp(read) {42};" stores key
					// "read" with value "42", and "set ::stats(build,avg) {1.5e+2};" stores key
					// "build,avg". A match that runs past the 100 ms timeout throws, and the catch
					// below logs it, leaving the lists partly filled.
					Regex tmp = new Regex(patterns[j], RegexOptions.None, TimeSpan.FromMilliseconds(100));
					//
					foreach (Match m in tmp.Matches(sFileContents))
					{
						if (m.Length > 0)
						{
							// SortedList.Add throws on a duplicate name, so a name repeated in the
							// file ends parsing at that point through the catch.
							string name = m.Groups[keys[j]].Value;
							string val = m.Groups[vals[j]].Value;
							//
							ilist[j].Add(name, val);
						}
					}
				}

			}
			catch (Exception exc)
			{
				Trace.WriteLine(string.Format("** Exception caught in MSTrace.ExtractIStat: {0}", exc.Message));
			}
		}
		//
		public static void CompareIStat(SortedList[] listA, SortedList[] listB, out SortedList[] listC)
		{
			listC = null;
			//
			if (listA.Length != _StatCategories || listB.Length != _StatCategories)
			{
				// Each input must hold exactly _StatCategories lists, or listC stays null. A null
				// input throws here, outside the try block.
				return;
			}
			//
			try
			{
				//
				listC = new SortedList[_StatCategories];
				//
				for (int i = 0; i < _StatCategories; i++)
				{
					//
					SortedList listAi = listA[i];
					//
					SortedList listBi = listB[i];
					//
					listC[i] = new SortedList();
					//
					SortedList listCi = listC[i];
					//
					IDictionaryEnumerator enumeratorA = listAi.GetEnumerator();
					// Both lists are sorted, so one forward merge pass is enough. The result holds
					// only B's keys: keys found only in A are dropped, keys only in B are copied
					// as they are, and shared keys are combined according to their category.
					IDictionaryEnumerator enumeratorB = listBi.GetEnumerator();
					//
					bool endOfA = !enumeratorA.MoveNext();
					//
					while (enumeratorB.MoveNext())
					{
						//
						// Skip entries of A that are not in B
						//
						while (!endOfA && string.Compare(enumeratorA.Key.ToString(), enumeratorB.Key.ToString()) < 0)
						{
							// Advances A until its key is at least B's current key; endOfA marks
							// that A has run out.
							if (!enumeratorA.MoveNext())
							{
								endOfA = true;
							}
						}
						//
						if (endOfA || !string.Equals(enumeratorA.Key.ToString(),enumeratorB.Key.ToString()))
						{
							//
							// New entry, insert
							//
							listCi.Add(enumeratorB.Key.ToString(),enumeratorB.Value.ToString());
						}
						else if (i == (int)EstatList.Op || i == (int)EstatList.Cmd || i == (int)EstatList.Var)
						{
							//
							// Difference values are esoteric, but count is a valid concept
							//
							int u32A = 0;
							// Count categories store B minus A: A 40 and B 55 give "15". If either
							// value fails to parse, the key is left out of listC.
							int u32B = 0;
							//
							if (Int32.TryParse(enumeratorA.Value.ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out u32A) &&
								Int32.TryParse(enumeratorB.Value.ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out u32B))
							{
								//
								int diff = (u32B - u32A);
								//
								listCi.Add(enumeratorB.Key.ToString(),diff.ToString(CultureInfo.InvariantCulture));
							}
						}
						else if (i == (int)EstatList.Stat)
						{
							//
							// For stat list, "differences" are esoteric, but can use limits as approximation
							//
							double dA = 0;
							// Stat values are combined by key suffix. ",min" keeps the smaller
							// value, ",max" the larger, ",avg" and ",dev" the mean (2.0 and 4.0
							// give 3), and any other key gives B minus A. Values that fail to
							// parse leave the key out.
							double dB = 0;
							//
							if (Double.TryParse(enumeratorA.Value.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out dA) &&
								Double.TryParse(enumeratorB.Value.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out dB))
							{
								//
								double dDiff = 0;
								//
								if (enumeratorB.Key.ToString().EndsWith(",min"))
								{
									dDiff = Math.Min(dA,dB);
								}
								else if (enumeratorB.Key.ToString().EndsWith(",max"))
								{
									dDiff = Math.Max(dA,dB);
								}
								else if (enumeratorB.Key.ToString().EndsWith(",avg") ||
									enumeratorB.Key.ToString().EndsWith(",dev"))
								{
									dDiff = 0.5 * (dA + dB);
								}
								else
								{
									// measured, total and triples are cumulative quantities
									dDiff = (dB - dA);
								}
								//
								listCi.Add(enumeratorB.Key.ToString(),dDiff.ToString(CultureInfo.InvariantCulture));
							}
						}
						else
						{
							//
							// Subcommand name lists are fairly esoteric, just choose A+(B-A)
							//
							StringBuilder sb = new StringBuilder();
							//
							string[] sa = enumeratorA.Value.ToString().Split(' ');
							//
							foreach (string subcmdA in sa)
							{
								// The result starts with all of A's words, each followed by a
								// space.
								sb.AppendFormat("{0} ", subcmdA);
							}
							//
							string[] sb1 = enumeratorB.Value.ToString().Split(' ');
							//
							foreach (string subcmdB in sb1)
							{
								// For example, A "open close" and B "close seek" gives "open close seek".
								if (sb.ToString().IndexOf(subcmdB) < 0)
								{
									// Presence is a substring test on the text built so far, so a
									// word of B found inside a longer existing word, such as
									// "open" inside "reopen", is not appended.
									sb.AppendFormat("{0} ", subcmdB);
								}
							}
							//
							listCi.Add(enumeratorB.Key.ToString(),sb.ToString().Trim());
						}
					}
				}
			}
			catch (Exception exc)
			{
				// Any exception discards the partial result, so callers see either a full
				// comparison or null.
				listC = null;
				//
				Trace.WriteLine(string.Format("** Exception caught in MSTrace.CompareIStat: {0}", exc.Message));
			}
		}
		//
		public static void DebugDumpIStat(StreamWriter sWriter, SortedList usageList, string[] keys, string defaultString)
		{
			// Makes one DebugDump call per key, in the given order, using defaultString for
			// missing keys, so the number of fields written always equals keys.Length.
			foreach (string key in keys)
			{
				string str;
				//
				// Don't need different types for now
				//
				if (usageList.ContainsKey(key))
				{
					str = usageList[key].ToString();
				}
				else
				{
					str = defaultString;
				}
				//
				DebugDump(sWriter, str);
			}
		}
		//
		public static void DebugDumpIStatFloat(StreamWriter sWriter, SortedList usageList, string[] keys, string defaultString)
		{
			foreach (string key in keys)
			{
				string str;
				//
				// Don't need different types for now
				//
				if (usageList.ContainsKey(key))
				{
					// Values that parse as numbers are rewritten with six fixed decimals, so
					// "43.439999999999998" becomes "43.440000". Text that does not parse is
					// written unchanged.
					str = usageList[key].ToString();
					//
					double dVal;
					//
					if (double.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out dVal))
					{
						//
						// Round to six fraction digits to get around floating-pint destitute values e.g 43.44 = 43.439999999999998
						//
						str = dVal.ToString("F6", CultureInfo.InvariantCulture);
					}
				}
				else
				{
					str = defaultString;
				}
				//
				DebugDump(sWriter, str);
			}
		}
		//
		static MSTrace()
		{
			// Each pattern fragment captures one named group. _strId matches " -id -12" with id =
			// "-12". The _strRobust* fragments accept a bare token, a brace block that may span
			// lines (the class [...-[\}]] means any character except '}'), or a double-quoted
			// string on one line, so "-name {My Part}" captures "{My Part}" with the braces.
			_parsingJobLog = false;
			_strNegative1 = "-1";
			_strUndefined = "UNDEFINED";
			_strZero = "0";
			_strFloatingZero = "0.0";
			_strDefaultGuid = default(Guid).ToString();
			_strStartTime = @"\s\{*(?<startTime>\d+)\}*";
			_strStartBuildTime = @"\s*\{*(?<startBuildTime>\d+)\}*";
			_strEndBuildTime = @"\s*\{*(?<endBuildTime>\d+)\}*";
			_strDoneTime = @"\s*\{*(?<doneTime>\d+)\}*";
			_strId = @"\s*-id\s+(?<id>-?\d+)";
			_strTimeEst = @"\s*-timeEst\s+(?<timeEst>-?\d+\.?\d*)";
			_strPartTip = @"\s*-partTip\s+(?<modelTip>T\S*)";
			_strSupportTip = @"\s*-supportTip\s+(?<supportTip>T\S*)";
			_strPartMaterial = @"\s*-partMatlName\s+(?<modelMaterial>\S*)";
			_strSupportMaterial = @"\s*-supportMatlName\s+(?<supportMaterial>\S*)";
			_strPartMatlAmountEst = @"\s*-partMatlAmt\s+(?<modelMaterialAmountEst>\S*)";
			_strSupportMatlAmountEst = @"\s*-supportMatlAmt\s+(?<supportMaterialAmountEst>\S*)";
			_strPartHeadTemp = @"\s*-partHeadTemp\s+(?<partHeadTemp>\S*)";
			_strSupportHeadTemp = @"\s*-supportHeadTemp\s+(?<supportHeadTemp>\S*)";
			_strEnvTemp = @"\s*-envTemp\s+(?<envTemp>\S*)";
			_strPartMatlAmountAtStart = @"\s*-partSpoolAmt\s+(?<modelMaterialAmountAtStart>\S*)";
			_strSupportMatlAmountAtStart = @"\s*-supportSpoolAmt\s+(?<supportMaterialAmountAtStart>\S*)";
			_strBuildTime = @"\s*-buildTime\s+(?<buildTime>\d+)";
			_strPartMatlAmountActual = @"\s*-partMatlAmt\s+(?<modelMaterialAmountActual>\S*)";
			_strSupportMatlAmountActual = @"\s*-supportMatlAmt\s+(?<supportMaterialAmountActual>\S*)";
			_strPartMatlAmountAtFinish = @"\s*-partSpoolAmt\s+(?<modelMaterialAmountAtFinish>\S*)";
			_strSupportMatlAmountAtFinish = @"\s*-supportSpoolAmt\s+(?<supportMaterialAmountAtFinish>\S*)";
			_strPowerUpCmd = @"\s*\{*(?<powerUpCmdTime>\d+)\}*";
			_strPowerDownCmd = @"\s*\{*(?<powerDownCmdTime>\d+)\}*\s*";
			_strVersion = @"\s*-version\s+""*\s*(?<version>\S*)\s*\""*\s*-unique";
			_strBuild = @"\s*\{*\s*-build\s+(?<build>\d*)\s*";
			_strSerialNumber = @"\s*\{*\s*-serialNumber\s+""*(?<serialNumber>\S*)\}*""*\s*";
			_strPartMatlStatus1 = @"\s*-partMatlStatus1\s+(?<partMatlStatus1>\d+)";
			_strPartMatlStatus2 = @"\s*-partMatlStatus2\s+(?<partMatlStatus2>\d+)";
			_strSupportMatlStatus1 = @"\s*-supportMatlStatus1\s+(?<supportMatlStatus1>\d+)";
			_strSupportMatlStatus2 = @"\s*-supportMatlStatus2\s+(?<supportMatlStatus2>\d+)";
			_partSerialPattern = @"-partSerial\s*(?<partSerialText>\S+)\s*";
			_supportSerialPattern = @"-supportSerial\s*(?<supportSerialText>\S+)\s*";
			_partLotPattern = @"-partCanisterLot\s*(?<partLotText>\S+)\s*";
			_supportLotPattern = @"-supportCanisterLot\s*(?<supportLotText>\S+)\s*";
			_partSingleSpoolVolume = @"\s*-partVolume\s+(?<partSingleSpoolVolume>\S*)";
			_supportSingleSpoolVolume = @"\s*-supportVolume\s+(?<supportSingleSpoolVolume>\S*)";
			_strRobustStatus = @"\s*-status\s(?<status>(\b\S+\b)+?|\{[.\S\n\s-[\}]]*?\}|""[^\n]*?"")";
			_strRobustName = @"\s*-name\s(?<name>(\b\S+\b)+?|\{[.\S\n\s-[\}]]*?\}|""[^\n]*?"")";
			_strRobustOwner = @"\s*-owner\s(?<owner>(\b\S+\b)+?|\{[.\S\n\s-[\}]]*?\}|""[^\n]*?"")";
			_strRobustComment = @"\s*-comment\s(?<comment>(\b\S+\b)+?|\{[.\S\n\s-[\}]]*?\}|""[^\n]*?"")";
			_strRobustProducer = @"\s*-producer\s(?<versionBuild>(\b\S+\b)+?|\{[.\S\n\s-[\}]]*?\}|""[^\n]*?"")";
			_strRobustPack = @"\s*-pack\s(?<pack>(\b\S+\b)+?|\{[.\S\n\s-[\}]]*?\}|""[^\n]*?"")";
			_strRobustSliceHeight = @"\s*-sliceHeight\s(?<sliceHeight>(\b\S+\b)+?|\{[.\S\n\s-[\}]]*?\}|""[^\n]*?"")";
			_strNumberOfExtruders = @"\s*-numExtruder\s+(?<numExtruder>-?\d+)";
			_strNozzles = @"\s*-material\s+(?<material>\{\s*\{*\b\S+\b\}\s*\{*\b\S+\b\}\s+\d+\s+\d+\.\d+\s\d+\.\d+\s*\})";
			_strNumBays = @"\s*-numBays\s+(?<numBays>-?\d+)";
			_strBays = @"\s*-bay\s+(?<bay>\{\s*\d+\s*\d+\s*\d+\.*\d*\s*\w+\s*\})";
			_strOvenTempOffset = @"\s*-ovenTempOffset\s+(?<ovenTempOffset>\S*)";
			_strPartBuildStyle = @"\s*-partBuildStyle\s+(?<partBuildStyle>\S*)";
			_strSystemMode = @"\s*-systemMode\s+(?<systemMode>\S*)";
			_strGuid = @"\s*-guid\s+(?<guid>[a-f\d\-]+)";
			_strCmbLock = @"\s*-cmbLock\s+(?<cmblock>-?\d)";
			_JobLogCategories = 12;
			// Starting with _Initialized false makes the first DoWriteLine or Fail call run
			// pvtDoInit, while _On true lets switch-filtered writes reach that point.
			_Initialized = false;
			_On = true;
			_swList = new SortedList();
			// This matches the five lists (Op, Cmd, Sub, Var, Stat) that ExtractIStat fills and
			// CompareIStat checks.
			_StatCategories = 5;
		}
		//
		private partial class CassetteStatus
		{
			//
			// Key fields from Cassette Info
			//
			int _cassetteIndex;
			/// <summary>
			/// All fields are strings shown in the dump as read; Initialize resets them to "" and
			/// the index to -1.
			/// </summary>
			string _spool;
			string _name;
			string _mfgDate;
			string _mfgLot;
			string _initialMatl;
			string _1stUsageDate;
			string _serialNumber;
			string _remainingMatl;
			string _status;
			//
			public CassetteStatus()
			{
				// A new instance starts in the reset state until ParseCassetteStatus fills it.
				Initialize();
			}
			//
			private void Initialize()
			{
				_cassetteIndex = -1;
				_spool = "";
				_name = "";
				_mfgDate = "";
				_mfgLot = "";
				_initialMatl = "";
				_1stUsageDate = "";
				_serialNumber = "";
				_remainingMatl = "";
				_status = "";
			}
			//
			public string DumpCassetteStatus()
			{
				//
				// Dumps all material information to one string
				//
				StringBuilder sb = new StringBuilder();
				//
				sb.AppendFormat("--- Material Container ({0}) Information ---", _cassetteIndex);
				// Writes one "label: value" line per field after the heading that shows the
				// container index.
				sb.AppendLine();
				sb.AppendLine("spool: " + _spool);
				sb.AppendLine("name: " + _name);
				sb.AppendLine("mfgDate: " + _mfgDate); 
				sb.AppendLine("mfgLot: " + _mfgLot); 
				sb.AppendLine("initialMatl: " + _initialMatl); 
				sb.AppendLine("_1stUsageDate: " + _1stUsageDate); 
				sb.AppendLine("serialNumber: " + _serialNumber); 
				sb.AppendLine("remainingMatl: " + _remainingMatl); 
				sb.AppendLine("status: " + _status); 
				//
				return sb.ToString();
			}
			//
			public void ParseCassetteStatus(DataSet ds, int cassetteIndex, bool isTarponClass)
			{
				// The flag selects the table and column names. By default the "Cassette" table is
				// read with name, spool and _1stUsageDate. With isTarponClass set, "MaterialBay"
				// is read with materialName, bayLocation, and mfgDate, which is then read twice.
				// An index outside the table's rows throws.
				_cassetteIndex = cassetteIndex;
				//
				DataRow dr;
				//
				// Set names on a per class basis
				//
				string sClassName = "Cassette";
				string sNameColName = "name";
				string sSpoolColName = "spool";
				string s1stUsageDateColName = "_1stUsageDate";
				//
				if (isTarponClass)
				{
					sClassName = "MaterialBay";
					sNameColName = "materialName";
					sSpoolColName = "bayLocation";
					s1stUsageDateColName = "mfgDate";
				}
				//
				dr = ds.Tables[sClassName].Rows[cassetteIndex];
				//
				_spool = ModelServerTypes.MSTrace.ParseValueString(dr, sSpoolColName);
				_name = ModelServerTypes.MSTrace.ParseValueString(dr, sNameColName);
				_mfgDate = ModelServerTypes.MSTrace.ParseDateValueString(dr, "mfgDate"); 
				_mfgLot = ModelServerTypes.MSTrace.ParseValueString(dr, "mfgLot"); 
				_initialMatl = ModelServerTypes.MSTrace.ParseFloatValueString(dr, "initialMatl");
				_1stUsageDate = ModelServerTypes.MSTrace.ParseDateValueString(dr, s1stUsageDateColName);
				_serialNumber = ModelServerTypes.MSTrace.ParseValueString(dr, "serialNumber");
				_remainingMatl = ModelServerTypes.MSTrace.ParseFloatValueString(dr, "remainingMatl");
				_status = ModelServerTypes.MSTrace.ParseValueString(dr, "status");
				// If this is a new cassette that does not have information, then set information to default values
				if (_serialNumber.Trim().Equals("") || _serialNumber.Trim().Equals("666"))
				{
					// An empty or "666" serial number resets every field, including the index back
					// to -1, so such a container reads as blank. Any other serial number is
					// replaced by the result of MSTrace.Encrypt(_serialNumber, true).
					this.Initialize();
					return;
				}
				// Else encrypt the value of the serial number to prevent public knowledge
				this._serialNumber = MSTrace.Encrypt(_serialNumber, true);
			}
			//
			public int Index
			{
				// Returns -1 both before parsing and after a reset caused by an empty or "666"
				// serial number.
				get {return _cassetteIndex;}
			}
			//
			public string Spool
			{
				get {return _spool;}
			}
			//
			public string Name
			{
				get {return _name;}
			}
			//
			public string MfgDate
			{
				get {return _mfgDate;}
			}
			//
			public string MfgLot
			{
				get {return _mfgLot;}
			}
			//
			public string InitialMatl
			{
				get {return _initialMatl;}
			}
			//
			public string FirstUsageDate
			{
				get {return _1stUsageDate;}
			}
			//
			public string SerialNumber
			{
				get {return _serialNumber;}
			}
			//
			public string RemainingMatl
			{
				get {return _remainingMatl;}
			}
		}
	}
}
