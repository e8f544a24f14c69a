/*
 * Loads modelers from a text setup file into a ModelersByName list keyed by modeler name, merges
 * in modelers from another collection, and writes the list back in the same line format. The
 * constructor populates the list at once, Repopulate reads a file into the same list again, and
 * SaveModelerList rewrites a file from the list. Reading, merging and saving each hold one
 * instance mutex for their whole run, so on a single instance they happen one at a time. The trace
 * source and the mutex are not serialized and are rebuilt after deserialization.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Runtime.Serialization;
using System.Threading;

namespace ModelServerTypes
{
	/// <summary>
	/// ModelerSetupCollection for free-threaded access
	/// </summary>
	[Serializable()]
		public class ModelerSetupCollection : IDisposable, IDeserializationCallback
	{
		[NonSerializedAttribute()] TraceSource _trace;
		
		/// <summary>
		/// Static count of constructed instances; each instance copies it into _inst so that trace
		/// messages can tell instances apart.
		/// </summary>
		static private int _numinst = 0;
		private int    _inst = 0;

		private ModelersByName _modelerList;
		private bool _disposed;
		[NonSerializedAttribute()] private System.Threading.Mutex _mutModelerFile;

		/// <summary>
		/// list of supported modelers
		/// </summary>
		public ModelersByName ModelerList
		{
			get
			{
				return _modelerList;
			}
		}

		// Constructor
		public ModelerSetupCollection(string sModelerSetupFilename)
		{
			_numinst++;
			_inst = _numinst;

			_trace = new TraceSource("TraceMSStatus", SourceLevels.Error);
			_disposed = false;
			_mutModelerFile = new Mutex();

			int threadId = Thread.CurrentThread.ManagedThreadId;

			MSTrace.WriteLine(_trace, TraceEventType.Verbose, String.Format("MSTypes: [{0}] ModelerSetupCollection.ModelerSetupCollection() constructor # {1}", Convert.ToString(threadId), Convert.ToString(_inst)));
			
			// load list of supported modelers
			_modelerList = new ModelersByName();
			this.pvtDoPopulate(sModelerSetupFilename);
		}
		
		// Destructor
		~ModelerSetupCollection()
		{
			int threadId = Thread.CurrentThread.ManagedThreadId;
			MSTrace.WriteLine(_trace, TraceEventType.Verbose, String.Format("MSTypes: [{0}] ModelerSetupCollection.ModelerSetupCollection() destructor #{1}", Convert.ToString(threadId), Convert.ToString(_inst)));			
			// Do our custom cleanup
			Dispose(false);
		}

		/// <summary>
		/// Rebuilds the non-serialized trace source and mutex. Without this, a deserialized
		/// instance holds null in those fields, and the first populate, merge or save throws at the
		/// mutex.
		/// </summary>
		void IDeserializationCallback.OnDeserialization(object sender)
		{
			_trace = new TraceSource("TraceMSStatus", SourceLevels.Error);
			_mutModelerFile = new Mutex();
		}

		public override string ToString()
		{
			return _modelerList.ToString();
		}

		private ArrayList ParseModelerSetupLine(string sLine, int nMaxTokens)
		{
			ArrayList retval = new ArrayList(nMaxTokens);
			string sTemp = sLine;
			for(int i=0; i<nMaxTokens; i++) {
				string sToken = "";
				if (sTemp.Length > 0) {
					if (sTemp.StartsWith("{") || sTemp.StartsWith("\"")) {
						string sEndToken = "";
						if (sTemp.StartsWith("{")) {
							sEndToken = "}";
						} else {
							sEndToken = "\"";
						}
						int nEnd = sTemp.IndexOf(sEndToken, 1);
						if (nEnd >= 1) {
							sToken = sTemp.Substring(1, nEnd-1);
							sTemp = sTemp.Substring(nEnd+1, sTemp.Length-nEnd-1);
							if(sTemp.StartsWith(" ") && sTemp.Length>1)
								sTemp = sTemp.Substring(1, sTemp.Length-1);
						} else {
							StringBuilder sbExceptionMsg = new StringBuilder();
							sbExceptionMsg.AppendFormat("Mismatched [{0}] parsing modeler setup line: [{1}]", sEndToken, sLine);
							throw new ArgumentException(sbExceptionMsg.ToString());
						}
					}
					else
					{
						int nEnd = sTemp.IndexOf(" ");
						if (nEnd >= 0) {
							sToken = sTemp.Substring(0, nEnd);
							sTemp = sTemp.Substring(nEnd+1, sTemp.Length-nEnd-1);
							if (sTemp.StartsWith(" ") && sTemp.Length>1)
								sTemp = sTemp.Substring(1, sTemp.Length-1);
						} else {
							sToken = sTemp;
							sTemp = "";
						}
					}
				}
				retval.Add(sToken);
			}
			return retval;
		}

		// IDisposable, derived from MSDN "Implementing finalizble types"
		public void Dispose()
		{
			int threadId = Thread.CurrentThread.ManagedThreadId;
			MSTrace.WriteLine(_trace, TraceEventType.Verbose, String.Format("MSTypes: [{0}] ModelerSetupCollection.Dispose", Convert.ToString(threadId)));
			Dispose(true);
		}

		/// <summary>
		/// Only the first call does any work: with disposing true it clears the modeler list, and
		/// with false, as the finalizer passes, it only traces.
		/// </summary>
		public void Dispose(bool disposing)
		{
			int threadId = Thread.CurrentThread.ManagedThreadId;
			if (!_disposed) {
				if(disposing) {
					// dispose any managed resources
					MSTrace.WriteLine(_trace, TraceEventType.Verbose, String.Format("MSTypes: [{0}] ModelerSetupCollection.Dispose(bool), disposing=true", Convert.ToString(threadId)));
					_modelerList.Clear();
				} else {
					MSTrace.WriteLine(_trace, TraceEventType.Verbose, String.Format("MSTypes: [{0}] ModelerSetupCollection.Dispose(bool), disposing=false", Convert.ToString(threadId)));
				}
			}
			_disposed = true;
		}


		/// <summary>
		/// Returns the list's values, ordered by modeler name because the SortedList is keyed by
		/// name.
		/// </summary>
		public IList ModelersIList
		{
			get
			{
				return _modelerList.GetValueList();
			}
		}

		/// <summary>
		/// Reads the file into the existing list without clearing it; ModelersByName.Add ignores
		/// names already present, so those entries keep their current data.
		/// </summary>
		public void Repopulate(string sModelerSetupFilename) 
		{
			pvtDoPopulate(sModelerSetupFilename);
		}

		/// <summary>
		/// Lines shorter than five characters are skipped, and a line that fails to parse is traced
		/// and skipped without ending the read. A modeler is added only when both its name and IP
		/// address are non-empty. A failure to open or read the file is traced and suppressed,
		/// which leaves the list as it was; the mutex is released in every case.
		/// </summary>
		private void pvtDoPopulate(string sModelerSetupFilename) 
		{
			FileStream fs = null;
			StreamReader sr = null;
			this._mutModelerFile.WaitOne();
			try {
				fs = new FileStream(sModelerSetupFilename, FileMode.Open, FileAccess.Read);
				sr = new StreamReader(fs);

				while (sr.Peek() >= 0) {
					string sLine = sr.ReadLine();
					try {
					if (sLine.Length >= 5) {
						ArrayList tokens = this.ParseModelerSetupLine(sLine, 6); // MaxTokens = 6
						// ParseModelerSetupLine always returns six entries here, so these count
						// tests pass, and any field missing from the line arrives as an empty
						// string.
						if (tokens.Count >= 3) {
							Modeler m = new Modeler();
							m.Name          = (string) tokens[0];
							m.InternalModel = (string) tokens[1];
							m.IPAddress     = (string) tokens[2];
							if (tokens.Count >= 5) {
								m.Location      = (string) tokens[3];
								m.UDN           = (string) tokens[4];
							} else {
								m.Location = "";
								m.UDN = "";
							}
							if (tokens.Count >= 6) {
								m.Materials = (string) tokens[5];
							}

							if (m.Name.Length > 0 && m.IPAddress.Length > 0) {
								_modelerList.Add(m);
							}
						}
					}
					} catch (Exception exLine) {
						MSTrace.WriteLine(_trace, TraceEventType.Error, String.Format("MSTypes: skipped line in ModelerSetupCollection.pvtDoPopulate: [{0}]", exLine.ToString()));
					}
				}
			} catch (Exception ex) {
				MSTrace.WriteLine(_trace, TraceEventType.Error, String.Format("MSTypes: suppressed exception in ModelerSetupCollection.pvtDoPopulate: [{0}]", ex.ToString()));
			} finally {
				if (sr != null) sr.Close();
				if (fs != null) fs.Close();
				this._mutModelerFile.ReleaseMutex();
			}
		}

		/// <summary>
		/// Merges a second ModelerSetupCollection into this one
		/// </summary>
		public void MergeFrom(ModelerSetupCollection mergeSource)
		{
			this._mutModelerFile.WaitOne();
			try {
			// A source modeler is added only if no modeler here has the same IP address. On a name
			// clash it is renamed with a _2 suffix, so M1 becomes M1_2, and it is still skipped if
			// that name is taken too. The new name is set on the object taken from mergeSource's
			// list.
			for(int sourceIdx = 0; sourceIdx<mergeSource.ModelerList.Count; sourceIdx++) {
				Modeler sourceModeler = mergeSource.ModelerList.GetByIndex(sourceIdx);
				// check if we have a matching IP address
				bool bMatchIP = false;
				for(int idx = 0; idx < this._modelerList.Count; idx++) {
					Modeler compareModeler = this._modelerList.GetByIndex(idx);
					if (sourceModeler.IPAddress == compareModeler.IPAddress) {
						bMatchIP = true;
					}
				} // for idx

				// check whether we have a name conflict
				if (this._modelerList.ContainsName(sourceModeler.Name)) {
					sourceModeler.Name = String.Format("{0}_2", sourceModeler.Name);
				}

				if (!bMatchIP && !this._modelerList.ContainsName(sourceModeler.Name)) {
					this._modelerList.Add(sourceModeler);
				}

		
			} // for sourceIdx
			} finally {
				this._mutModelerFile.ReleaseMutex();
			}
		} // MergeFrom

		/// <summary>
		/// Rewrite Modeler Server setup file of modelers.
		/// </summary>
		/// <param name="sModelerSetupFilename"></param>
		public void SaveModelerList(string sModelerSetupFilename)
		{
			int threadId = Thread.CurrentThread.ManagedThreadId;
			MSTrace.WriteLine(_trace, TraceEventType.Information, String.Format("MSTypes: [{0}] ModelerSetupCollection.SaveModelerList", Convert.ToString(threadId)));
			FileStream fs = null;
			StreamWriter sw = null;
			this._mutModelerFile.WaitOne();
			try {
				MSTrace.WriteLine(_trace, TraceEventType.Information, String.Format("  Attempting to rewrite file [{0}]", sModelerSetupFilename));
				// FileMode.Create replaces any existing file. The doubled braces in the format
				// write literal braces, so each line reads {Name} InternalModel IPAddress
				// {Location} {UDN} {Materials}. ParseModelerSetupLine reads such a line back into
				// the same six fields as long as no braced value holds a closing brace and no
				// unbraced value holds a space. Errors here are not caught; they reach the caller
				// after the streams are closed and the mutex released.
				fs = new FileStream(sModelerSetupFilename, FileMode.Create);
				sw = new StreamWriter(fs);

				for(int i=0; i<this._modelerList.Count; i++) {
					Modeler savemod = this._modelerList.GetByIndex(i);
					MSTrace.WriteLine(_trace, TraceEventType.Information, String.Format("  writing modeler {0}", savemod.Name));
					string sWriteme = null;
					sWriteme = String.Format("{{{0}}} {1} {2} {{{3}}} {{{4}}} {{{5}}}", savemod.Name, savemod.InternalModel, savemod.IPAddress, savemod.Location, savemod.UDN, savemod.Materials);
					sw.WriteLine(sWriteme);
				}
			} finally {
				if (sw != null) sw.Close();
				if (fs != null) fs.Close();
				this._mutModelerFile.ReleaseMutex();
			}
		}
	} // class ModelerSetupCollection
} // namespace ModelServerTypes
