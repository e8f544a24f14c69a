using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Runtime.Serialization;
using Microsoft.Win32;

namespace ModelServerTypes
{
	[Serializable()]
	public class NotifySettings : IDeserializationCallback
	{
		// ------
		// These values are read from the registry at NotifySettings constructor 
		// time. They are required and serialized only in the case of the Remote
		// Notification Agent

		/// <summary>
		/// true if we want to send notifications
		/// </summary>
		private bool   _bEnabled;

		/// <summary>
		/// List of modelers we want to send notifications for
		/// </summary>
		private StringCollection _colModelerList;
		// ------

		// Identifies whether we are in CatalystEX (non-FDM) context or FDM context.
		private static bool _bIsCatEx;

		// debug only
		static private int _numinst = 0;
		private int    _inst = 0;

		// DEBUG only - not serialized
		[NonSerializedAttribute()] TraceSource _trace;

		// ------
		// These values are read from the .config files and serialized only in the
		// case of the configuration utility. Value NA for Remote Notification

		// localized name of e-mail recipients
		private EMailRecipients _colEMailList;

		/// <summary>
		/// String containing SMTP server name
		/// </summary>
		private string _sSmtpServer = "";

		/// <summary>
		/// from field
		/// </summary>
		private string _sFrom = "";

		/// <summary>
		/// name of config file
		/// </summary>
		private string _sConfigFile = "";

		/// <summary>
		/// Subject prefix for all notification e-mails
		/// </summary>
		private string _sSubjectPrefix = "";

		/// <summary>
		/// Translation function pointer for text in Modeler Server status messages
		/// </summary>
		private Translator _delTransStatus;


		public NotifySettings(string sBaseConfigFileName, bool bLocalizeConfig, bool bIsCatEX, Translator delTransStatus)
		{
			_numinst++;
			_inst = _numinst;
			_trace = new TraceSource("TraceMSNotify", SourceLevels.Error);
			int threadId = Thread.CurrentThread.ManagedThreadId;
			MSTrace.WriteLine(_trace, TraceEventType.Verbose, String.Format("MST: [{0}] NotifySettings constructor #{1}", Convert.ToString(threadId), Convert.ToString(_inst)));
			
			_colEMailList = new EMailRecipients();
			// A missing key or missing values leave notification disabled with an empty recipient
			// list.
			RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"Software\Brisavia, Inc.\ModelServer");
			if (rk != null) 
			{
				String sEMailAddress = (String) rk.GetValue("RNTo");
				String sFromAddress  = (String) rk.GetValue("RNFrom");
				String sSmtpServer   = (String) rk.GetValue("RNSmtpServer");
				String sEnabled      = (String) rk.GetValue("RNEnabled");

				// Enabled is set whenever RNEnabled is "true" in any case, even if the address or
				// server values are missing. In that case no recipient, sender or server is filled
				// in.
				if (sEnabled != null && sEnabled.ToLower() == "true") 
				{
					_bEnabled = true;
					if (sEMailAddress != null && sFromAddress != null && sSmtpServer != null &&
						sEMailAddress != "" && sFromAddress != "" && sSmtpServer != "") 
					{
						// Localized name
						this._colEMailList.Add(new EMailRecipient(sEMailAddress, true));
						this._sFrom          = sFromAddress;
						this._sSmtpServer    = sSmtpServer;
					}
				}
			}
			
			// default to the wildcard
			this._colModelerList = new StringCollection();
			// "*" stands for every modeler until a caller replaces the list.
			this._colModelerList.Add("*");

			StringBuilder sb = new StringBuilder();
			// The assembly location is a file path, so Parent is the folder holding the assembly.
			// The config file is looked for in that folder as <sBaseConfigFileName>.config.
			DirectoryInfo dir = new DirectoryInfo(Assembly.GetExecutingAssembly().Location);
			try 
			{
				// one directory up, and w/ dot extension
				sb.AppendFormat("{0}\\{1}.config", dir.Parent.FullName, sBaseConfigFileName);

				if (bLocalizeConfig)
				{
					this._sConfigFile = IntlUtil.LocalizeFilename(sb.ToString());
				}
				else
				{
					this._sConfigFile = sb.ToString();
				}
			}
			catch (Exception e)
			{
				// If building the path fails, ConfigFile stays empty and construction continues.
				MSTrace.WriteLine(_trace, TraceEventType.Error, String.Format("MST: [{0}] NotifySettings constructor", e.Message));
			}
	
			// Default subject prefix
			this._sSubjectPrefix   = Properties.Resources.SubjectPrefix;
			
			// This field is static, so the newest instance sets IsCatEx for every NotifySettings
			// in the process.
			_bIsCatEx = bIsCatEX;

			_delTransStatus = delTransStatus;
		} // ctor

		~NotifySettings()
		{
			int threadId = Thread.CurrentThread.ManagedThreadId;
			MSTrace.WriteLine(_trace, TraceEventType.Verbose, String.Format("MST: [{0}] NotifySettings destructor #{1}", Convert.ToString(threadId), Convert.ToString(_inst)));
		}

		void IDeserializationCallback.OnDeserialization(object sender)
		{
			// The trace source is not serialized and must be rebuilt after deserialization, or
			// DebugDump would dereference null.
			_trace = new TraceSource("TraceMSNotify", SourceLevels.Error);
		}

		public String SmtpServer
		{
			get
			{
				return this._sSmtpServer;
			}
			set
			{
				this._sSmtpServer = value;
			}
		}
		public EMailRecipients EMailList
		{
			get
			{
				return this._colEMailList;
			}
			set
			{
				this._colEMailList = value;
			}
		}
		public string From
		{
			get
			{
				return this._sFrom;
			}
			set
			{
				this._sFrom = value;
			}
		}
		public bool Enabled
		{
			get
			{
				return this._bEnabled;
			}
			set
			{
				this._bEnabled  = value;
			}
		}

		public string ConfigFile
		{
			get
			{
				return this._sConfigFile;
			}
			set
			{
				this._sConfigFile  = value;
			}
		}
		public string SubjectPrefix
		{
			get
			{
				return this._sSubjectPrefix;
			}
			set
			{
				this._sSubjectPrefix  = value;
			}
		}
		public StringCollection ModelerList
		{
			get
			{
				return this._colModelerList;
			}
			set
			{
				this._colModelerList  = value;
			}
		}
		public Translator TransStatus
		{
			get 
			{
				return this._delTransStatus;
			}
		}
		public static bool IsCatEx
		{
			get
			{
				return NotifySettings._bIsCatEx;
			}
		}

		public void DebugDump(string sPrefix)
		{
			// Writes to Trace only when this source's switch allows verbose output, which the
			// Error level set here does not.
			if (this._trace.Switch.ShouldTrace(TraceEventType.Verbose)) {
				Trace.WriteLine("RemNot: --- NotifySettings dump ---");
				Trace.WriteLine(String.Format("RemNot: ({0})", sPrefix));
				Trace.WriteLine(String.Format("RemNot: SmtpServer = {0}", this._sSmtpServer));
				Trace.WriteLine(String.Format("RemNot: EMailList: {0}", this._colEMailList.ToString()));
				Trace.WriteLine(String.Format("RemNot: From = {0}", this._sFrom));
				Trace.WriteLine(String.Format("RemNot: Enabled = {0}", this._bEnabled.ToString()));
				Trace.WriteLine(String.Format("RemNot: ConfigFile = {0}", this._sConfigFile));
				Trace.WriteLine(String.Format("RemNot: SubjectPrefix = {0}", this._sSubjectPrefix));
				Trace.WriteLine("RemNot: ModelerList");
				foreach (string sMod in this._colModelerList) {
					Trace.WriteLine(String.Format("RemNot: {0}", sMod));
				}
			}
		} // DebugDump
	} // class NotifySettings
} // namespace ModelServerTypes
