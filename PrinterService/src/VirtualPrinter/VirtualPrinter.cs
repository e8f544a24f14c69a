/*
 * Simulates a printer for the printer service with no device behind it. Status returns a cached
 * PrinterStatus, and RefreshCache rebuilds that cache from State and the first job in the queue
 * that JobQueue returns. Reordering, deleting and clearing cast that queue to VirtualPrinterQueue
 * and change it in place. File requests return temporary or echoed paths, and many operations
 * throw NotImplementedException. The constructors build a printer from cached PrinterData, from
 * explicit values with or without a supplied queue, or from a JSON file.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PrinterService.Protobuf;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace PrinterService.VirtualPrinter
{
	public class VirtualPrinter : IPrinterRemote, IPrinter
	{
		private static readonly Lazy<string> DriverVersion = new Lazy<string>(GetVersion, LazyThreadSafetyMode.ExecutionAndPublication);

		private PrinterStatus _currentStatus;

		/// <summary>
		/// The queue that JobQueue returns; every queue operation and RefreshCache works on it.
		/// </summary>
		private readonly IPrinterQueue _currentQueue;
		private IPrinterQueue _printerQueue = new VirtualPrinterQueue();

		public string IpAddress { get; private set; }
		public string Name { get; private set; }
		public string Vendor { get; private set; }
		public string Technology { get; } = "VirtualPrinter";
		public string Model { get; private set; }
		public string FirmwareVersion { get; private set; }
		public string ApiVersion { get; private set; }
		public string Version { get; private set; }
		public uint MaterialPrecision { get; private set; }
		public bool Authenticated { get; private set; }
		public bool ConnectedLocally { get; private set; }
		public string UniqueId { get; set; }
		public Dictionary<string, string> CustomDisplayableProperties { get; set; }
		public ReadOnlyDictionary<PrinterCapability, bool> Capabilities { get; set; }
		public string State { get; set; }
		public object Data { get; set; }
		public PropertyCollection PrinterProperties { get; set; }
		public bool Connected { get; set; }

		public DateTime LastSeenOnline { get; private set; }
		public string SerialNumber { get; private set; }

		public event PrinterOfflineHandler PrinterOffline = delegate { };
		public event PrinterBackOnlineHandler PrinterBackOnline = delegate { };

		/// <summary>
		/// Follows Connected directly, so a printer built from cached data is not reachable until
		/// Connected is set.
		/// </summary>
		public bool Reachable => Connected;

		/// <summary>
		/// Rebuilds a printer from cached data. It starts disconnected with a "Disconnected" status
		/// and an empty queue.
		/// </summary>
		public VirtualPrinter(PrinterData data)
		{
			State = "Ready";
			Authenticated = false;
			PrinterProperties = new PropertyCollection();
			_printerQueue = new VirtualPrinterQueue();
			Connected = false;
			ConnectedLocally = false;
			IpAddress = data.IpAddress;
			Name = data.Name;
			Vendor = data.Vendor;
			// Technology is a getter-only auto-property, so it can be assigned only in a
			// constructor. Here the cached value replaces the "VirtualPrinter" default.
			Technology = data.Technology;
			Model = data.Model;
			UniqueId = data.UniqueId;
			LastSeenOnline = data.LastSeenOnline;
			Authenticated = false;
			SerialNumber = data.SerialNumber;
			DeserializeData(data.Data);
			// ApiVersion is set only by this constructor.
			ApiVersion = DriverVersion.Value;
			Capabilities = new ReadOnlyDictionary<PrinterCapability, bool>(new Dictionary<PrinterCapability, bool>());
			// RefreshCache is not called here, so Status reports "Disconnected" while State is
			// "Ready", until RefreshCache runs.
			_currentStatus = new PrinterStatus { State = "Disconnected" };
			_currentQueue = new VirtualPrinterQueue();
		}

		private static string GetVersion()
		{
			return typeof(VirtualPrinter).Assembly.GetName().Version.ToString(3);
		}

		public VirtualPrinter(string ipAddress, string name, string vendor, string model)
		{
			State = "Ready";
			_printerQueue = new VirtualPrinterQueue();
			IpAddress = ipAddress;
			Name = name;
			Vendor = vendor;
			Model = model;
			UniqueId = name;
			Authenticated = false;
			PrinterProperties = new PropertyCollection();
			Connected = true;
			ConnectedLocally = false;
			LastSeenOnline = DateTime.UtcNow;
			Capabilities = new ReadOnlyDictionary<PrinterCapability, bool>(new Dictionary<PrinterCapability, bool>());
			_currentQueue = new VirtualPrinterQueue();
			// Runs after the queue is assigned, so an empty queue gives an initial status of
			// "Ready" with no current job.
			RefreshCache();
		}

		public VirtualPrinter(string ipAddress, string name, string vendor, string model, IPrinterQueue queue)
		{
			State = "Ready";
			_printerQueue = new VirtualPrinterQueue();
			IpAddress = ipAddress;
			Name = name;
			Vendor = vendor;
			Model = model;
			UniqueId = name;
			Authenticated = false;
			PrinterProperties = new PropertyCollection();
			Connected = true;
			ConnectedLocally = false;
			LastSeenOnline = DateTime.UtcNow;
			Capabilities = new ReadOnlyDictionary<PrinterCapability, bool>(new Dictionary<PrinterCapability, bool>());
			_currentQueue = queue;
			// Picks the supplied queue's first job as current. The queue must be a
			// VirtualPrinterQueue for ReorderPrinterQueue, DeleteQueuedJob and ClearQueue, which
			// cast it.
			RefreshCache();
		}

		public VirtualPrinter(string filePath)
		{
			// The path is unescaped first because the driver passes Uri.AbsolutePath, which keeps
			// percent escapes such as %20 for a space.
			var obj = JObject.Parse(File.ReadAllText(Uri.UnescapeDataString(filePath)));
			// GetValue returns null for an absent key, so each of these six keys must be in the
			// file; LastSeenOnline below is the only optional one.
			UniqueId = obj.GetValue("UniqueId").ToString();
			IpAddress = obj.GetValue("IpAddress").ToString();
			Name = obj.GetValue("Name").ToString();
			Vendor = obj.GetValue("Vendor").ToString();
			Model = obj.GetValue("Model").ToString();
			FirmwareVersion = obj.GetValue("FirmwareVersion").ToString();
			Version = FirmwareVersion;
			State = "Ready";

			var rawTime = obj.GetValue("LastSeenOnline");
			// When the key is absent, LastSeenOnline keeps the default DateTime value.
			if (rawTime != null)
			{
				// JObject.Parse has already read an ISO date into a date value, kept with its kind.
				LastSeenOnline = (DateTime)rawTime;
			}

			Connected = true;
			ConnectedLocally = false;
			Authenticated = false;
			PrinterProperties = new PropertyCollection();
			Capabilities = new ReadOnlyDictionary<PrinterCapability, bool>(new Dictionary<PrinterCapability, bool>());
			_printerQueue = new VirtualPrinterQueue();

			// As with the cached-data constructor, this status stays "Disconnected" until
			// RefreshCache runs.
			_currentStatus = new PrinterStatus
			{
				State = "Disconnected",
				CurrentPrintJob = null
			};

			_currentQueue = new VirtualPrinterQueue();
		}

		public object SerializeData()
		{
			return Data;
		}

		public void DeserializeData(object serializedData)
		{
			Data = serializedData;
		}

		public IPrinterQueue JobQueue()
		{
			return _currentQueue;
		}

		/// <summary>
		/// Returns the cached status unchanged; changes to State or to the queue show up only after
		/// RefreshCache.
		/// </summary>
		public virtual PrinterStatus Status()
		{
			return _currentStatus;
		}

		public Task<bool> Authenticate(CancellationToken cancellationToken)
		{
			// Always succeeds and marks the printer authenticated.
			Authenticated = true;
			return Task.FromResult(true);
		}

		public Task<string> GetJobLog(CancellationToken cancellationToken)
		{
			// Path.GetTempFileName creates an empty temporary file and returns its path. This call
			// and the camera and job image calls therefore leave a new file on disk each time.
			return Task.FromResult(Path.GetTempFileName());
		}

		public Task<string> GetSupportFiles(CancellationToken cancellationToken)
		{
			// Only builds a unique .zip path under the temp folder; no file is created.
			return Task.FromResult(Path.GetTempPath() + Guid.NewGuid() + ".zip");
		}

		public Task<IPrinterHistory> GetPrinterHistory(CancellationToken cancellationToken, int maxJobCount, string watermark)
		{
			throw new NotImplementedException();
		}

		public Task<string> GetCameraImage(CancellationToken cancellationToken)
		{
			return Task.FromResult(Path.GetTempFileName());
		}

		public Task<string[]> GetCameraImages(CancellationToken cancellationToken)
		{
			var filePath1 = Path.GetTempFileName();
			var filePath2 = Path.GetTempFileName();
			return Task.FromResult(new[] {filePath1, filePath2});
		}

		public Task<string> GetJobHistoryFile(string jobDetailedHistoryId, CancellationToken cancellationToken)
		{
			throw new NotImplementedException();
		}

		public Task<string> GetConfig(string filePath, CancellationToken cancellationToken)
		{
			// Echoes the given path back unchanged, as GetStatusFile does.
			return Task.FromResult(filePath);
		}

		public Task<ISanitizedLogs> GetSanitizedPrinterFiles(string watermark, CancellationToken cancellationToken)
		{
			throw new NotImplementedException();
		}

		public Task<ISanitizedLogs> GetSanitizedPrinterFiles(string watermark, string requestType,
			CancellationToken cancellationToken)
		{
			throw new NotImplementedException();
		}

		public Task<string> GetStatusFile(string filePath, CancellationToken cancellationToken)
		{
			return Task.FromResult(filePath);
		}

		public Task<PrintJob> SubmitPrintJob(string filePath, string owner, string jobName,
			Dictionary<string, string> options, CancellationToken cancellationToken)
		{
			// The job is neither added to the queue nor started, so its progress stays 0 until
			// Start is called. 900 / 60 is integer division and gives an estimate of 15 minutes.
			return Task.FromResult(
				(PrintJob) new VirtualPrintJob(Guid.NewGuid().ToString(), filePath, owner, 900 / 60));
		}

		public Task<IPrinterQueue> ReorderPrinterQueue(string jobId, int oldPosition, int newPosition,
			CancellationToken cancellationToken)
		{
			// jobId is not used; the two positions alone pick the jobs. They are swapped rather
			// than one job being moved, so for [A, B, C], moving 0 to 2 gives [C, B, A].
			if (oldPosition == newPosition)
			{
				return Task.FromResult(JobQueue());
			}

			((VirtualPrinterQueue) JobQueue()).SwapJobs(oldPosition, newPosition);
			return Task.FromResult(JobQueue());
		}

		/// <summary>
		/// Removes the last job with that id, or nothing if none matches.
		/// </summary>
		public Task<IPrinterQueue> DeleteQueuedJob(string jobId)
		{
			((VirtualPrinterQueue) JobQueue()).DeleteQueuedJob(jobId);
			return Task.FromResult(JobQueue());
		}

		public Task<IPrinterQueue> PauseJob(string jobId, CancellationToken cancellationToken)
		{
			throw new NotImplementedException();
		}

		public Task<IPrinterQueue> ResumeJob(string jobId, uint sliceNumber, CancellationToken cancellationToken)
		{
			throw new NotImplementedException();
		}

		public Task<IPrinterQueue> RestartJob(string jobId, string owner, CancellationToken cancellationToken)
		{
			throw new NotImplementedException();
		}

		public Task<IPrinterQueue> SetNewJobStartDelay(string jobId, int startDelayInSeconds,
			CancellationToken cancellationToken)
		{
			throw new NotImplementedException();
		}

		public Task<Tuple<bool, PrinterStatus>> DeleteJobHistory(string userName, CancellationToken cancellationToken)
		{
			throw new NotImplementedException();
		}

		public Task<Tuple<bool, PrinterStatus>> Pause(string userName, CancellationToken cancellationToken)
		{
			throw new NotImplementedException();
		}

		public Task<Tuple<bool, PrinterStatus>> SetStandByMode(string userName, StandByMode mode,
			CancellationToken cancellationToken)
		{
			throw new NotImplementedException();
		}

		public void RefreshCache()
		{
			PrintJob currentPrintJob = null;
			// The first job in queue order counts as the one printing; an empty queue gives no
			// current job.
			if (JobQueue().GetJobs().Any())
			{
				currentPrintJob = JobQueue().GetJobs().First();
			}

			// A new status object replaces the old one, so a status obtained earlier from Status
			// keeps its old values.
			_currentStatus = new PrinterStatus
			{
				State = State,
				CurrentPrintJob = currentPrintJob
			};
		}

		/// <summary>
		/// Always reports the printer as answering.
		/// </summary>
		public Task<bool> Ping(CancellationToken cancellationToken)
		{
			return Task.FromResult(true);
		}

		public Task<PrinterStatus> SendFirmwareFile(string filePath, string username, string backOfficeKey,
			CancellationToken cancellationToken)
		{
			throw new NotImplementedException();
		}

		public Task<PrinterStatus> SendLicenseFile(string filePath, string username, string backOfficeKey,
			CancellationToken cancellationToken)
		{
			throw new NotImplementedException();
		}

		public Task<PrinterStatus> SendSetupCode(string setupCode, string username, string backOfficeKey,
			CancellationToken cancellationToken)
		{
			throw new NotImplementedException();
		}

		public Task<string> GetJobImage(string jobId, CancellationToken cancellationToken)
		{
			return Task.FromResult(Path.GetTempFileName());
		}

		public Task<IPrinterQueue> ClearQueue(CancellationToken cancellationToken)
		{
			// Each pass reads the live queue again and deletes by the first job's id. That id
			// always matches at least that job, so each pass removes one job and the loop ends
			// when the queue is empty.
			while (JobQueue().GetJobs().Any())
			{
				((VirtualPrinterQueue) JobQueue()).DeleteQueuedJob(JobQueue().GetJobs().First().JobId);
			}

			return Task.FromResult(JobQueue());
		}

		public Task<bool> UploadFile(string filePath, string backOfficeKey, CancellationToken cancellationToken)
		{
			throw new NotSupportedException();
		}

		public Task<bool> SetLicenseStatus(string licenseName, bool licenseStatus, CancellationToken cancellationToken)
		{
			throw new NotImplementedException();
		}
	}
}
