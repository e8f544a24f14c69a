/*
 * Carries the state of one connected modeler (identity, network address, model type, cached status
 * data and disconnect bookkeeping) in a form that can be serialized and cloned. Each instance may
 * own a temporary XML file: the XMLFile setter, the finalizer, Clone and OnDeserialization keep
 * one file per instance, copying it when a new instance appears and deleting it when it is
 * replaced or collected. A static constructor fills four tables keyed by internal model type,
 * which the static helpers turn into display names, upgrade file names, serial prefixes or a
 * printer class.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;

/////////////////////////////////////////////////////////////////////

namespace ModelServerTypes
{
	//
	// This class is used to serialize a connected Modeler.
	//
	[Serializable]
	public class Modeler : ICloneable, IDeserializationCallback
	{
		private bool m_bUpgradeSent;
		private int m_nCmdResultLength;
		private bool m_bHaveCachedData;
		private bool m_bNotifiedDisconnected;
		private int m_nNumStatusRequests;
		/// <summary>
		/// Counts constructor calls across all instances; each call stores the new count in _inst,
		/// so the first instance gets 1.
		/// </summary>
		private static int _numinst;
		private int _inst;
		/// <summary>
		/// Not serialized, and the constructor does not run for a deserialized object, so
		/// OnDeserialization has to create it again.
		/// </summary>
		[NonSerialized]
		private TraceSource _trace;
		/// <summary>
		/// Static lookup tables keyed by internal model type, shared by all instances and not part
		/// of serialized state.
		/// </summary>
		private static ListDictionary _printerTypes;
		private static ListDictionary _shortPrinterTypes;
		private static ListDictionary _printerUpgs;
		private static ListDictionary _printerSerialNumberPrefixs;
		private string m_sUDN = "";
		private string m_sIPAddress = "0.0.0.0";
		private string m_sModel = "";
		private string m_sInternalModel = "";
		private string m_sSerialNumber = "";
		private string m_sName = "";
		private string m_sLocation = "";
		private string m_sMaterials = "";
		/// <summary>
		/// Path of the temporary XML file this instance owns; an empty string means none.
		/// </summary>
		private string m_sXMLFile = "";
		private string m_sCmdResult = "";
		/// <summary>
		/// Starts at DateTime.MinValue until a caller sets it.
		/// </summary>
		private DateTime m_datFirstDisconnect = DateTime.MinValue;
		/// <summary>
		/// Status timeout in milliseconds; AdjustStatusTimeout replaces it once a status request
		/// has been counted.
		/// </summary>
		private int m_nStatusTimeoutMS = 1500;

		/// <summary>
		/// Grouping returned by GetPrinterClass; UNKNOWN covers every internal type it does not
		/// list.
		/// </summary>
		public enum PrinterClass
		{
			DClass = 0,
			KClass = 1,
			LFClass = 2,
			PClass = 3,
			TarponClass = 4,
			TClass = 5,
			V2Class = 6,
			UNKNOWN = 7,
		}

		public Modeler()
		{
			_numinst++;
			_inst = _numinst;
			_trace = new TraceSource("TraceMSStatus", SourceLevels.Error);
		}

		/// <summary>
		/// Deletes the owned XML file when the instance is collected, which is why a clone or
		/// deserialized copy must hold its own file instead of sharing this path.
		/// </summary>
		~Modeler()
		{
			if (m_sXMLFile != "")
			{
				DeleteTempFile(m_sXMLFile);
			}
		}

		/// <summary>
		/// Runs after deserialization in place of the constructor's setup. The file is copied only
		/// if it still exists; otherwise the received path is kept as is.
		/// </summary>
		void IDeserializationCallback.OnDeserialization(object sender)
		{
			_trace = new TraceSource("TraceMSStatus", SourceLevels.Error);
			// As in Clone, the XML file is duplicated under a new temp name so that this instance
			// deletes only its own file.
			if (m_sXMLFile != "" && File.Exists(m_sXMLFile))
			{
				FileInfo fileInfo = new FileInfo(m_sXMLFile);
				string sTempFile = Win32Util.GetTempFileName(fileInfo.DirectoryName, "ms9");
				// Overwrite is true, so an existing file at the new name does not make the copy
				// fail.
				File.Copy(m_sXMLFile, sTempFile, true);
				m_sXMLFile = sTempFile;
			}
		}

		public string UDN
		{
			get { return m_sUDN; }
			set { m_sUDN = value; }
		}

		public string IPAddress
		{
			get { return m_sIPAddress; }
			set { m_sIPAddress = value; }
		}

		public string Model
		{
			get { return m_sModel; }
			set { m_sModel = value; }
		}

		public string InternalModel
		{
			get { return m_sInternalModel; }
			set { m_sInternalModel = value; }
		}

		public string DisplayType
		{
			// Falls back to the internal type itself when it has no table entry.
			get { return DisplayTypeFromInternalMType(m_sInternalModel); }
		}

		public string ShortDisplayType
		{
			get { return ShortDisplayTypeFromInternalMType(m_sInternalModel); }
		}

		public string NameAndFriendlyType
		{
			// Two spaces separate name and type: Name "Lab1" with internal type "xyz" gives "Lab1
			// (xyz)".
			get { return string.Format("{0}  ({1})", m_sName, DisplayType); }
		}

		public string SerialNumber
		{
			get
			{
				// An explicitly set serial number wins; an empty one is derived from the UDN again
				// on every read.
				if (!string.Equals(m_sSerialNumber, ""))
				{
					return m_sSerialNumber;
				}
				return SerialNumberFromUDN();
			}
			set { m_sSerialNumber = value; }
		}

		public string Name
		{
			get { return m_sName; }
			set { m_sName = value; }
		}

		public string Location
		{
			get { return m_sLocation; }
			set { m_sLocation = value; }
		}

		public string Materials
		{
			get { return m_sMaterials; }
			set { m_sMaterials = value; }
		}

		public bool UpgradeSent
		{
			get { return m_bUpgradeSent; }
			set { m_bUpgradeSent = value; }
		}

		public bool NotifiedDisconnected
		{
			get { return m_bNotifiedDisconnected; }
			set { m_bNotifiedDisconnected = value; }
		}

		public int StatusTimeoutMS
		{
			get { return m_nStatusTimeoutMS; }
			set { m_nStatusTimeoutMS = value; }
		}

		public int NumStatusRequests
		{
			get { return m_nNumStatusRequests; }
			set { m_nNumStatusRequests = value; }
		}

		public void AdjustStatusTimeout(int nInitialTimeout, int nStandardTimeout)
		{
			// Until at least one status request has been counted, the timeout is left as it is, so
			// the first request uses the current value (1500 ms by default).
			if (m_nNumStatusRequests >= 1)
			{
				int nThreadId = Thread.CurrentThread.ManagedThreadId;
				MSTrace.WriteLine(_trace, TraceEventType.Information, string.Format("MSTypes: [{0}] Adjust timeout for {1} to {2}", Convert.ToString(nThreadId), Name, nStandardTimeout));
				m_nStatusTimeoutMS = nStandardTimeout;
			}
		}

		public string XMLFile
		{
			get { return m_sXMLFile; }
			set
			{
				// Replacing the path, including with an empty string, deletes the previous file,
				// while setting the same path again keeps it; a path handed in here becomes this
				// instance's to delete.
				if (m_sXMLFile != "" && m_sXMLFile != value)
				{
					DeleteTempFile(m_sXMLFile);
				}
				m_sXMLFile = value;
			}
		}

		public string CmdResult
		{
			get { return m_sCmdResult; }
			set { m_sCmdResult = value; }
		}

		public int CmdResultLength
		{
			get { return m_nCmdResultLength; }
			set { m_nCmdResultLength = value; }
		}

		public bool HaveCachedData
		{
			get { return m_bHaveCachedData; }
			set { m_bHaveCachedData = value; }
		}

		public DateTime FirstDisconnect
		{
			get { return m_datFirstDisconnect; }
			set { m_datFirstDisconnect = value; }
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("Name:{0}", Name);
			sb.AppendFormat(", InternalModel:{0}", InternalModel);
			sb.AppendFormat(", IPAddress:{0}", IPAddress);
			sb.AppendFormat(", UDN:{0}", UDN);
			sb.AppendFormat(", Model:{0}", Model);
			sb.AppendFormat(", Location:{0}", Location);
			sb.AppendFormat(", Materials:{0}", m_sMaterials);
			sb.AppendFormat(", XMLFile:{0}", XMLFile);
			sb.AppendFormat(", CmdResult:{0}", CmdResult);
			sb.AppendFormat(", CmdResultLength:{0}", CmdResultLength.ToString());
			// The serial number shown here may be derived from the UDN rather than stored.
			sb.AppendFormat(", SerialNumber:{0}", SerialNumber);
			sb.AppendFormat(", UpgradeSent:{0}", UpgradeSent.ToString());
			sb.AppendFormat(", HaveCachedData:{0}", HaveCachedData.ToString());
			sb.AppendFormat(", NotifiedDisconnected:{0}", NotifiedDisconnected.ToString());
			sb.AppendFormat(", FirstDisconnect:{0}", FirstDisconnect.ToString());
			return sb.ToString();
		}

		/// <summary>
		/// Copies field by field into an object built by the constructor, so the copy gets a new
		/// instance number and trace source. StatusTimeoutMS and NumStatusRequests are not copied,
		/// so the copy starts at 1500 ms and 0.
		/// </summary>
		public object Clone()
		{
			Modeler copy = new Modeler();
			copy.m_sUDN = m_sUDN;
			copy.m_sIPAddress = m_sIPAddress;
			copy.m_sModel = m_sModel;
			copy.m_sInternalModel = m_sInternalModel;
			copy.m_sSerialNumber = m_sSerialNumber;
			copy.m_sName = m_sName;
			copy.m_sLocation = m_sLocation;
			copy.m_sMaterials = m_sMaterials;
			copy.m_bUpgradeSent = m_bUpgradeSent;
			copy.m_sCmdResult = m_sCmdResult;
			copy.m_nCmdResultLength = m_nCmdResultLength;
			copy.m_bHaveCachedData = m_bHaveCachedData;
			copy.m_bNotifiedDisconnected = m_bNotifiedDisconnected;
			copy.m_datFirstDisconnect = m_datFirstDisconnect;
			// The XML file is duplicated under a new temp name so that each instance's finalizer
			// and XMLFile setter delete only that instance's own file.
			if (m_sXMLFile != "")
			{
				FileInfo fileInfo = new FileInfo(m_sXMLFile);
				string sTempFile = Win32Util.GetTempFileName(fileInfo.DirectoryName, "ms9");
				File.Copy(m_sXMLFile, sTempFile, true);
				copy.m_sXMLFile = sTempFile;
			}
			return copy;
		}

		private void DeleteTempFile(string TempFile)
		{
			// Paths containing "DBGStatus" (case-sensitive) are never deleted, whichever caller
			// asks.
			if (TempFile.IndexOf("DBGStatus", 0) >= 0)
			{
				return;
			}
			int nThreadId = Thread.CurrentThread.ManagedThreadId;
			if (TempFile.Length > 0 && File.Exists(TempFile))
			{
				MSTrace.WriteLine(_trace, TraceEventType.Information, string.Format("MS:fil [{0}] Modeler.DeleteTempFile deleting temp file {1}", Convert.ToString(nThreadId), TempFile));
				// Delete failures are logged and swallowed; this also runs from the finalizer,
				// where an escaping exception would end the process.
				try
				{
					File.Delete(TempFile);
				}
				catch (Exception ex)
				{
					MSTrace.WriteLine(_trace, TraceEventType.Error, string.Format("MS:fil [{0}] Modeler.DeleteTempFile - FAILURE to delete temp file {1} [{2}]", Convert.ToString(nThreadId), TempFile, ex.Message));
				}
			}
		}

		/// <summary>
		/// Takes the text after the last 'P', 'T', 'M', 'K' or 'D' in the UDN. For "uuid:T0042" the
		/// last match is 'T' at index 5, giving "0042". No match, a match at index 0 or 1, or a
		/// match as the final character all give an empty string.
		/// </summary>
		private string SerialNumberFromUDN()
		{
			string sSerial = "";
			if (!m_sUDN.Equals(""))
			{
				int nPos = m_sUDN.LastIndexOfAny(new char[] { 'P', 'T', 'M', 'K', 'D' });
				if (nPos > 1 && nPos < m_sUDN.Length)
				{
					nPos++;
					sSerial = m_sUDN.Substring(nPos, m_sUDN.Length - nPos);
				}
			}
			return sSerial;
		}

		/// <summary>
		/// Fills the four tables once, before the type is first used. ListDictionary.Add throws on
		/// a duplicate key, so a repeated key here makes type initialization fail and leaves
		/// Modeler unusable. Lookups compare keys case-sensitively, so an internal type must match
		/// a key's case exactly.
		/// </summary>
		static Modeler()
		{
			_printerTypes = new ListDictionary();
			_printerTypes.Add("oahu", "Dimension BST 1200");
			_printerTypes.Add("kona", "Dimension SST 1200");
			_printerTypes.Add("bst1230", "Dimension BST 1200es");
			_printerTypes.Add("sst1230", "Dimension SST 1200es");
			_printerTypes.Add("solo", "Mojo");
			_printerTypes.Add("lanai", "Dimension Elite");
			_printerTypes.Add("hana", "uPrint");
			_printerTypes.Add("paia", "uPrint Plus");
			_printerTypes.Add("kaila", "uPrint SE");
			_printerTypes.Add("molokai", "uPrint SE Plus");
			_printerTypes.Add("lahaina", "HP Designjet 3D");
			_printerTypes.Add("kapalua", "HP Designjet Color 3D");
			_printerTypes.Add("dimension", "Dimension/BST/BST 768");
			_printerTypes.Add("schooner", "Dimension SST/SST 768");
			_printerTypes.Add("mariner", "Prodigy");
			_printerTypes.Add("spinnaker", "Prodigy Plus");
			_printerTypes.Add("200mc", "Fortus 200mc");
			_printerTypes.Add("kapaa", "Fortus 250mc");
			_printerTypes.Add("waikiki", "Fortus 450mc");
			_printerTypes.Add("vt2l", "Fortus 400mc Large");
			_printerTypes.Add("vt2s", "Fortus 400mc Small");
			_printerTypes.Add("mc360", "Fortus 360mc Small");
			_printerTypes.Add("mc360l", "Fortus 360mc Large");
			_printerTypes.Add("kahuku", "Fortus 380mc");
			_printerTypes.Add("kula", "Fortus 380mc Carbon Fiber Edition");
			_printerTypes.Add("fox", "FDM Titan");
			_printerTypes.Add("titanti", "FDM TitanTI");
			_printerTypes.Add("lffs", "Fortus 900mc");
			_printerTypes.Add("f900", "Brisavia F900");
			_printerTypes.Add("mercury", "Large Part Printer");
			_printerTypes.Add("caesara", "FDM Vantage i");
			_printerTypes.Add("caesarx", "FDM Vantage X");
			_printerTypes.Add("caesarb", "FDM Vantage S");
			_printerTypes.Add("caesarc", "FDM Vantage SE");
			_printerTypes.Add("quantum", "FDM Maxum/Quantum");
			_printerTypes.Add("connex", "Objet500 Connex");
			_printerTypes.Add("dorado1", "Brisavia F170");
			_printerTypes.Add("dorado2", "Brisavia F270");
			_printerTypes.Add("dorado3", "Brisavia F370");
			_printerTypes.Add("dorado4", "Brisavia F120");
			_printerTypes.Add("dorado5", "Brisavia F770");
			_printerTypes.Add("dorado6", "Brisavia F375M");
			_printerTypes.Add("dorado7", "Brisavia F190 CR");
			_printerTypes.Add("dorado8", "Brisavia F370 CR");
			_printerTypes.Add("dorado9", "Brisavia F870");
			_printerTypes.Add("tarpon1", "Brisavia F3300");

			_shortPrinterTypes = new ListDictionary();
			_shortPrinterTypes.Add("oahu", "BST 1200");
			_shortPrinterTypes.Add("kona", "SST 1200");
			_shortPrinterTypes.Add("bst1230", "BST 1200es");
			_shortPrinterTypes.Add("sst1230", "SST 1200es");
			_shortPrinterTypes.Add("solo", "Mojo");
			_shortPrinterTypes.Add("lanai", "Elite");
			_shortPrinterTypes.Add("hana", "uPrint");
			_shortPrinterTypes.Add("paia", "uPrint Plus");
			_shortPrinterTypes.Add("kaila", "uPrint SE");
			_shortPrinterTypes.Add("molokai", "uPrint SE Plus");
			_shortPrinterTypes.Add("lahaina", "Designjet 3D");
			_shortPrinterTypes.Add("kapalua", "Designjet Color 3D");
			_shortPrinterTypes.Add("dimension", "BST 768");
			_shortPrinterTypes.Add("schooner", "SST 768");
			_shortPrinterTypes.Add("mariner", "Prodigy");
			_shortPrinterTypes.Add("spinnaker", "Prodigy Plus");
			_shortPrinterTypes.Add("200mc", "200mc");
			_shortPrinterTypes.Add("kapaa", "250mc");
			_shortPrinterTypes.Add("waikiki", "450mc");
			_shortPrinterTypes.Add("vt2l", "400mc Large");
			_shortPrinterTypes.Add("vt2s", "400mc Small");
			_shortPrinterTypes.Add("mc360", "360mc Small");
			_shortPrinterTypes.Add("mc360l", "360mc Large");
			_shortPrinterTypes.Add("kahuku", "380mc");
			_shortPrinterTypes.Add("kula", "380mc CFE");
			_shortPrinterTypes.Add("fox", "Titan");
			_shortPrinterTypes.Add("titanti", "TitanTI");
			_shortPrinterTypes.Add("lffs", "900mc");
			_shortPrinterTypes.Add("f900", "F900");
			_shortPrinterTypes.Add("mercury", "LPP");
			_shortPrinterTypes.Add("caesara", "Vantage i");
			_shortPrinterTypes.Add("caesarx", "Vantage X");
			_shortPrinterTypes.Add("caesarb", "Vantage S");
			_shortPrinterTypes.Add("caesarc", "Vantage SE");
			_shortPrinterTypes.Add("quantum", "Maxum/Quantum");
			_shortPrinterTypes.Add("connex", "Connex");
			_shortPrinterTypes.Add("dorado1", "F170");
			_shortPrinterTypes.Add("dorado2", "F270");
			_shortPrinterTypes.Add("dorado3", "F370");
			_shortPrinterTypes.Add("dorado4", "F120");
			_shortPrinterTypes.Add("dorado5", "F770");
			_shortPrinterTypes.Add("dorado6", "F375M");
			_shortPrinterTypes.Add("dorado7", "F190 CR");
			_shortPrinterTypes.Add("dorado8", "F370 CR");
			_shortPrinterTypes.Add("dorado9", "F870");
			_shortPrinterTypes.Add("tarpon1", "F3300");

			// This table has keys that the display tables lack ("elite", "fdm200mc") and has no
			// "connex" entry, so "connex" gets the fallback name from UpgFromInternalMType.
			_printerUpgs = new ListDictionary();
			_printerUpgs.Add("oahu", "bst1200.upg");
			_printerUpgs.Add("kona", "sst1200.upg");
			_printerUpgs.Add("bst1230", "bst1200es.upg");
			_printerUpgs.Add("sst1230", "sst1200es.upg");
			_printerUpgs.Add("kapaa", "250mc.upg");
			_printerUpgs.Add("waikiki", "450mc.upg");
			_printerUpgs.Add("solo", "solo.upg");
			_printerUpgs.Add("lanai", "elite.upg");
			_printerUpgs.Add("elite", "elite.upg");
			_printerUpgs.Add("hana", "uPrint.upg");
			_printerUpgs.Add("paia", "uPrintPlus.upg");
			_printerUpgs.Add("kaila", "uPrintSE.upg");
			_printerUpgs.Add("molokai", "uPrintSEPlus.upg");
			_printerUpgs.Add("lahaina", "HP Designjet 3D.upg");
			_printerUpgs.Add("kapalua", "HP Designjet Color 3D.upg");
			_printerUpgs.Add("dimension", "Dimension_BST768.upg");
			_printerUpgs.Add("schooner", "Dimension_SST768.upg");
			_printerUpgs.Add("mariner", "Prodigy.upg");
			_printerUpgs.Add("spinnaker", "ProdigyPlus.upg");
			_printerUpgs.Add("200mc", "200mc.upg");
			_printerUpgs.Add("fdm200mc", "200mc.upg");
			_printerUpgs.Add("vt2l", "vt2l.upg");
			_printerUpgs.Add("vt2s", "vt2s.upg");
			_printerUpgs.Add("mc360", "mc360.upg");
			_printerUpgs.Add("mc360l", "mc360l.upg");
			_printerUpgs.Add("kahuku", "380mc.upg");
			_printerUpgs.Add("kula", "380mc_cfe.upg");
			_printerUpgs.Add("fox", "titan.upg");
			_printerUpgs.Add("titanti", "titan.upg");
			_printerUpgs.Add("lffs", "900mc.upg");
			_printerUpgs.Add("f900", "f900.upg");
			_printerUpgs.Add("mercury", "mercury.upg");
			_printerUpgs.Add("caesara", "titan.upg");
			_printerUpgs.Add("caesarx", "titan.upg");
			_printerUpgs.Add("caesarb", "titan.upg");
			_printerUpgs.Add("caesarc", "titan.upg");
			_printerUpgs.Add("quantum", "maxum.upg");
			_printerUpgs.Add("dorado1", "f170.upg");
			_printerUpgs.Add("dorado2", "f270.upg");
			_printerUpgs.Add("dorado3", "f370.upg");
			_printerUpgs.Add("dorado4", "f120.upg");
			_printerUpgs.Add("dorado5", "f770.upg");
			_printerUpgs.Add("dorado6", "f375m.upg");
			_printerUpgs.Add("dorado7", "f190cr.upg");
			_printerUpgs.Add("dorado8", "f370cr.upg");
			_printerUpgs.Add("dorado9", "f870.upg");
			_printerUpgs.Add("tarpon1", "f3300.upg");

			// Prefixes are mostly one letter, but "tarpon1" maps to two. Types absent here, such
			// as "connex", get null from SerialNumberPrefixFromInternalType.
			_printerSerialNumberPrefixs = new ListDictionary();
			_printerSerialNumberPrefixs.Add("oahu", "P");
			_printerSerialNumberPrefixs.Add("kona", "P");
			_printerSerialNumberPrefixs.Add("bst1230", "P");
			_printerSerialNumberPrefixs.Add("sst1230", "P");
			_printerSerialNumberPrefixs.Add("kapaa", "P");
			_printerSerialNumberPrefixs.Add("waikiki", "K");
			_printerSerialNumberPrefixs.Add("kahuku", "K");
			_printerSerialNumberPrefixs.Add("kula", "K");
			_printerSerialNumberPrefixs.Add("solo", "J");
			_printerSerialNumberPrefixs.Add("lanai", "P");
			_printerSerialNumberPrefixs.Add("hana", "P");
			_printerSerialNumberPrefixs.Add("paia", "P");
			_printerSerialNumberPrefixs.Add("kaila", "P");
			_printerSerialNumberPrefixs.Add("molokai", "P");
			_printerSerialNumberPrefixs.Add("lahaina", "M");
			_printerSerialNumberPrefixs.Add("kapalua", "M");
			_printerSerialNumberPrefixs.Add("dimension", "P");
			_printerSerialNumberPrefixs.Add("schooner", "P");
			_printerSerialNumberPrefixs.Add("mariner", "P");
			_printerSerialNumberPrefixs.Add("spinnaker", "P");
			_printerSerialNumberPrefixs.Add("200mc", "P");
			_printerSerialNumberPrefixs.Add("mercury", "T");
			_printerSerialNumberPrefixs.Add("vt2l", "T");
			_printerSerialNumberPrefixs.Add("vt2s", "T");
			_printerSerialNumberPrefixs.Add("mc360", "T");
			_printerSerialNumberPrefixs.Add("mc360l", "T");
			_printerSerialNumberPrefixs.Add("fox", "T");
			_printerSerialNumberPrefixs.Add("titanti", "T");
			_printerSerialNumberPrefixs.Add("lffs", "T");
			_printerSerialNumberPrefixs.Add("f900", "E");
			_printerSerialNumberPrefixs.Add("caesara", "T");
			_printerSerialNumberPrefixs.Add("caesarx", "T");
			_printerSerialNumberPrefixs.Add("caesarb", "T");
			_printerSerialNumberPrefixs.Add("caesarc", "T");
			_printerSerialNumberPrefixs.Add("quantum", "Q");
			_printerSerialNumberPrefixs.Add("dorado1", "D");
			_printerSerialNumberPrefixs.Add("dorado2", "D");
			_printerSerialNumberPrefixs.Add("dorado3", "D");
			_printerSerialNumberPrefixs.Add("dorado4", "D");
			_printerSerialNumberPrefixs.Add("dorado5", "D");
			_printerSerialNumberPrefixs.Add("dorado6", "D");
			_printerSerialNumberPrefixs.Add("dorado7", "D");
			_printerSerialNumberPrefixs.Add("dorado8", "D");
			_printerSerialNumberPrefixs.Add("dorado9", "D");
			_printerSerialNumberPrefixs.Add("tarpon1", "TA");
		}

		/// <summary>
		/// Returns the shared static table itself, so changes made through it affect
		/// DisplayTypeFromInternalMType and InternalTypeFromDisplayMType for every caller.
		/// </summary>
		public static ListDictionary PrinterTypes
		{
			get { return _printerTypes; }
		}

		public static string DisplayTypeFromInternalMType(string sInternalType)
		{
			// The indexer gives null for a missing key, and a null sInternalType makes
			// ListDictionary throw. An unknown type such as "xyz" comes back unchanged.
			string sDisplay = (string)_printerTypes[sInternalType];
			if (string.IsNullOrEmpty(sDisplay))
			{
				sDisplay = sInternalType;
			}
			return sDisplay;
		}

		public static string ShortDisplayTypeFromInternalMType(string sInternalType)
		{
			// Same fallback as the long name, but reads the short-name table.
			string sDisplay = (string)_shortPrinterTypes[sInternalType];
			if (string.IsNullOrEmpty(sDisplay))
			{
				sDisplay = sInternalType;
			}
			return sDisplay;
		}

		/// <summary>
		/// Reverse lookup by a linear scan of the long display names only. The first matching key
		/// wins, and a name not found, including any short name, is returned unchanged.
		/// </summary>
		public static string InternalTypeFromDisplayMType(string sDisplayType)
		{
			string sInternal = sDisplayType;
			foreach (DictionaryEntry entry in _printerTypes)
			{
				if ((string)entry.Value == sDisplayType)
				{
					sInternal = (string)entry.Key;
					break;
				}
			}
			return sInternal;
		}

		public static string UpgFromInternalMType(string sInternalType)
		{
			// Unknown types map to "invalid.upg" rather than null.
			string sUpg = (string)_printerUpgs[sInternalType];
			if (string.IsNullOrEmpty(sUpg))
			{
				sUpg = "invalid.upg";
			}
			return sUpg;
		}

		public static string SerialNumberPrefixFromInternalType(string sInternalType)
		{
			// No fallback here: an unknown type returns null.
			return (string)_printerSerialNumberPrefixs[sInternalType];
		}

		/// <summary>
		/// Maps a material name to its base material by prefix, testing in order and taking the
		/// first hit. Names ending in "-G" are kept whole even when they start with a listed
		/// prefix, so "M30-G" stays "M30-G" while "M30i" becomes "ABS-M30". Names starting "P401"
		/// and "P501" fold into "P400" and "P500", and anything unmatched is returned as given.
		/// </summary>
		public static string GetBaseMaterial(string printerMaterialName)
		{
			string sBase = printerMaterialName;
			if (printerMaterialName.EndsWith("-G"))
			{
				sBase = printerMaterialName;
			}
			else if (printerMaterialName.StartsWith("M30"))
			{
				sBase = "ABS-M30";
			}
			else if (printerMaterialName.StartsWith("P430"))
			{
				sBase = "P430";
			}
			else if (printerMaterialName.StartsWith("PCABS"))
			{
				sBase = "PC-ABS";
			}
			else if (printerMaterialName.StartsWith("ULT_"))
			{
				sBase = "ULT9085";
			}
			else if (printerMaterialName.StartsWith("ASA"))
			{
				sBase = "ASA";
			}
			else if (printerMaterialName.StartsWith("P400"))
			{
				sBase = "P400";
			}
			else if (printerMaterialName.StartsWith("P500"))
			{
				sBase = "P500";
			}
			else if (printerMaterialName.StartsWith("P401"))
			{
				sBase = "P400";
			}
			else if (printerMaterialName.StartsWith("P501"))
			{
				sBase = "P500";
			}
			else if (printerMaterialName.StartsWith("PLA_"))
			{
				sBase = "PLA";
			}
			else if (printerMaterialName.StartsWith("ABS_"))
			{
				sBase = "ABS";
			}
			return sBase;
		}

		/// <summary>
		/// Each test is a separate if, but no type appears in two lists, so at most one assignment
		/// happens and the order of tests does not matter. Types not listed, such as "dorado6",
		/// "solo", "mercury", "quantum" and "connex", return UNKNOWN.
		/// </summary>
		public static PrinterClass GetPrinterClass(string modelerType)
		{
			PrinterClass printerClass = PrinterClass.UNKNOWN;
			if (modelerType == "dorado1" || modelerType == "dorado2" || modelerType == "dorado3" || modelerType == "dorado4" || modelerType == "dorado5" || modelerType == "dorado7" || modelerType == "dorado8" || modelerType == "dorado9")
			{
				printerClass = PrinterClass.DClass;
			}
			if (modelerType == "waikiki" || modelerType == "kahuku" || modelerType == "kula")
			{
				printerClass = PrinterClass.KClass;
			}
			if (modelerType == "mariner" || modelerType == "dimension" || modelerType == "schooner" || modelerType == "spinnaker" || modelerType == "200mc" || modelerType == "kapaa" || modelerType == "bst1230" || modelerType == "sst1230" || modelerType == "oahu" || modelerType == "kona" || modelerType == "lanai" || modelerType == "lahaina" || modelerType == "kapalua" || modelerType == "paia" || modelerType == "kaila" || modelerType == "molokai" || modelerType == "hana")
			{
				printerClass = PrinterClass.PClass;
			}
			if (modelerType == "lffs" || modelerType == "f900")
			{
				printerClass = PrinterClass.LFClass;
			}
			if (modelerType == "tarpon1")
			{
				printerClass = PrinterClass.TarponClass;
			}
			if (modelerType == "fox" || modelerType == "titanti" || modelerType == "caesara" || modelerType == "caesarb" || modelerType == "caesarc" || modelerType == "caesarx")
			{
				printerClass = PrinterClass.TClass;
			}
			if (modelerType == "vt2s" || modelerType == "mc360" || modelerType == "mc360l" || modelerType == "vt2l")
			{
				printerClass = PrinterClass.V2Class;
			}
			return printerClass;
		}
	}
}
