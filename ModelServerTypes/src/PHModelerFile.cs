using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace ModelServerTypes
{
	/// <summary>
	/// The phone-home modeler list of one data folder, kept in its DebugA.dat: one line per modeler,
	/// "name|serial|type|ip|lastGotStatus|lastGotJobLog|jobLogHWM|flag".
	/// </summary>
	public static class PHModelerFile
	{
		private const string FileName = "DebugA.dat";
		private static readonly Dictionary<string, PHModelerHWM> _modelers = new Dictionary<string, PHModelerHWM>(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// Replaces the list with the one in the folder; a missing file gives an empty list.
		/// </summary>
		public static void ReadPhoneHomeModelerList(string folder)
		{
			_modelers.Clear();
			string path = Path.Combine(folder, FileName);
			if (!File.Exists(path))
			{
				return;
			}
			foreach (string line in File.ReadAllLines(path).Where(l => l.Trim().Length > 0))
			{
				string[] f = line.Split('|');
				var hwm = new PHModelerHWM
				{
					ModelerName = f[0],
					ModelerSN = Field(f, 1),
					ModelerType = Field(f, 2),
					ModelerIP = Field(f, 3),
					LastGotStatus = ToLong(Field(f, 4), 0),
					LastGotJobLog = ToLong(Field(f, 5), 0),
					JobLogHWM = ToLong(Field(f, 6), 0),
					Flag = f.Length > 7 ? f[7] : "False"
				};
				_modelers[hwm.ModelerName] = hwm;
			}
		}

		public static void WritePhoneHomeModelerList(string folder)
		{
			Directory.CreateDirectory(folder);
			File.WriteAllLines(Path.Combine(folder, FileName), _modelers.Values.Select(m => string.Join("|", new[]
			{
				m.ModelerName, m.ModelerSN, m.ModelerType, m.ModelerIP, m.LastGotStatus.ToString(CultureInfo.InvariantCulture),
				m.LastGotJobLog.ToString(CultureInfo.InvariantCulture), m.JobLogHWM.ToString(CultureInfo.InvariantCulture), m.Flag
			})));
		}

		public static bool IsPhoneHomeModeler(string modelerName)
		{
			return modelerName != null && _modelers.ContainsKey(modelerName);
		}

		public static PHModelerHWM GetPHModelerHWM(string modelerName)
		{
			if (!IsPhoneHomeModeler(modelerName))
			{
				throw new ModelServerException(string.Format("Modeler [{0}] is not in the phone home modeler list", modelerName));
			}
			return _modelers[modelerName];
		}

		public static PHModelerHWM GetPHModelerHWMFromIP(string modelerIP)
		{
			PHModelerHWM hwm = _modelers.Values.FirstOrDefault(m => m.ModelerIP == modelerIP);
			if (hwm == null)
			{
				throw new ModelServerException(string.Format("No phone home modeler has IP [{0}]", modelerIP));
			}
			return hwm;
		}

		/// <summary>
		/// Adds the modeler or updates its entry; an empty time or high-water mark keeps the value
		/// the entry already has.
		/// </summary>
		public static void AddPhoneHomeModelerListEntry(string modelerName, string serialNumber, string modelerType, string modelerIP,
			string lastGotStatus, string lastGotJobLog, string jobLogHWM)
		{
			if (!_modelers.TryGetValue(modelerName, out PHModelerHWM hwm))
			{
				hwm = new PHModelerHWM { ModelerName = modelerName };
				_modelers[modelerName] = hwm;
			}
			hwm.ModelerSN = serialNumber;
			hwm.ModelerType = modelerType;
			hwm.ModelerIP = modelerIP;
			hwm.LastGotStatus = ToLong(lastGotStatus, hwm.LastGotStatus);
			hwm.LastGotJobLog = ToLong(lastGotJobLog, hwm.LastGotJobLog);
			hwm.JobLogHWM = ToLong(jobLogHWM, hwm.JobLogHWM);
		}

		public static void UpdatePhoneHomeGotModelerStatus(string modelerName)
		{
			GetPHModelerHWM(modelerName).LastGotStatus = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}

		/// <summary>
		/// Records the new high-water mark and writes the list; an empty mark (no job done past the
		/// old one) keeps the old mark.
		/// </summary>
		public static void UpdatePhoneHomeModelerJobLogHWM(string modelerName, string jobLogHWM, string folder)
		{
			PHModelerHWM hwm = GetPHModelerHWM(modelerName);
			hwm.JobLogHWM = ToLong(jobLogHWM, hwm.JobLogHWM);
			hwm.LastGotJobLog = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			WritePhoneHomeModelerList(folder);
		}

		/// <summary>
		/// A serial with an entity prefix, e.g. "X1-0141D8": the prefix's two characters are written
		/// as their hex codes and the rest, ASCII hex, is decoded to text. Other serials stay as they are.
		/// </summary>
		public static string AdjustSerialNumber(string serialNumber, string modelerType)
		{
			Match match = Regex.Match(serialNumber ?? "", "^(..)-((?:[0-9A-Fa-f]{2})+)$");
			if (!match.Success)
			{
				return serialNumber;
			}
			var sb = new StringBuilder();
			foreach (char c in match.Groups[1].Value)
			{
				sb.Append(((int)c).ToString("X2"));
			}
			string hex = match.Groups[2].Value;
			for (int i = 0; i < hex.Length; i += 2)
			{
				sb.Append((char)Convert.ToByte(hex.Substring(i, 2), 16));
			}
			return sb.ToString();
		}

		private static string Field(string[] fields, int index) => fields.Length > index ? fields[index] : "";

		private static long ToLong(string value, long otherwise) =>
			long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out long parsed) ? parsed : otherwise;
	}
}
