/*
 * Builds the request objects that drive a file exchange over an IRpcClient. ClientRequestInfo
 * downloads a file from the server into an IOutputFile. ClientSendFile uploads an IInputFile under
 * a name the server assigns, and ClientSendCommand does the same upload and then waits for a
 * further "OK". Each ProcessRequest sends its steps in a fixed order, stops at the first refused
 * step, logs it and returns false. Exceptions are caught, handed back through the out parameter
 * and also turned into false.
 */
using System;
using FDMStatusTypes.FileIO;
using NLog;
namespace CommServerClient.Rpc {
	public static class RequestInfoTypeExtensions {
		/// <summary>
		/// Maps each request type to the file name sent to the server. JobHistory has no fixed name
		/// and throws, so it must go through the constructor that takes an explicit file name; any
		/// unlisted value also throws.
		/// </summary>
		public static string ToCommand(this RequestInfoType reqInfoType) {
			switch(reqInfoType) {
				case RequestInfoType.Status:
					return "status.sts";
				case RequestInfoType.JobLog:
					return "joblog.log";
				case RequestInfoType.CameraImage:
					return "camera.jpg";
				case RequestInfoType.Config:
					return "config.cfg";
				case RequestInfoType.MultiCameraImage0:
					return "camera0.jpg";
				case RequestInfoType.MultiCameraImage1:
					return "camera1.jpg";
				case RequestInfoType.JobHistory:
					throw new Exception("Filename should be specified separately");
				default:
					throw new Exception("Unsupported request info type:" + reqInfoType);
			}
		}
	}

	public enum RequestInfoType {
		Status,
		JobLog,
		CameraImage,
		MultiCameraImage0,
		MultiCameraImage1,
		JobHistory,
		Config
	}

	public class ClientRequestInfo : IRpcRequest {
		private readonly RequestInfoType _reqInfoType;
		private readonly IOutputFile _outputFile;
		private readonly string _requestFileName;
		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
		public ClientRequestInfo(RequestInfoType reqInfoType, string requestFileName, IOutputFile outputFile) {
			_reqInfoType = reqInfoType;
			_outputFile = outputFile;
			_requestFileName = requestFileName;
		}

		/// <summary>
		/// The name comes from ToCommand, so passing JobHistory here throws during construction.
		/// </summary>
		public ClientRequestInfo(RequestInfoType reqInfoType, IOutputFile outputFile)
			: this(reqInfoType, reqInfoType.ToCommand(), outputFile) { }

		public override string ToString() {
			return
				string.Format("ClientRequestInfo [ReqInfoType: {0}, output: {1}]", _reqInfoType, _outputFile);
		}

		/// <summary>
		/// Wire order: send "GetFile", the file name and "NA"; expect "SendFile"; read one more
		/// string; send "OK"; read the size; check space; send "OK"; then receive the body. Returns
		/// true only when exactly the announced number of bytes was written.
		/// </summary>
		public bool ProcessRequest(IRpcClient client, RpcClientCallback callback, out Exception exception) {
			try {
				exception = null;
				if(!client.SendString("GetFile")) {
					Logger.Warn("CSC: Failed to send: {0} command [{1}]", "GetFile", this);
					return false;
				}

				if(!client.SendString(_requestFileName)) {
					Logger.Warn("CSC: Failed to send request: {0} command [{1}]", _reqInfoType, this);
					return false;
				}

				if(!client.SendString("NA")) {
					Logger.Warn("CSC: Failed to send destination: {0} command [{1}]", "NA", this);
					return false;
				}

				if(!client.ReceiveString("SendFile")) {
					Logger.Warn("CSC: Failed to Receive: {0} command [{1}]", "SendFile", this);
					return false;
				}
				// The result of this read is not checked, so whatever string arrives here is
				// consumed and the exchange goes on.
				client.ReceiveString("NA");

				Logger.Trace("CSC: Reading file of type {0} into [{1}]", _reqInfoType, _outputFile.FullName);

				if(!client.SendString("OK")) {
					Logger.Warn("CSC: Failed to send confirmation: {0} command [{1}]", "OK", this);
					return false;
				}

				int size;
				// On an empty or non-numeric reply, ReceiveInt leaves size at 0, which is what the
				// log shows.
				if(!client.ReceiveInt(out size)) {
					Logger.Warn("CSC: Failed to Receive correct file size: {0} command [{1}]", size, this);
					return false;
				}

				// The space check comes before the size is confirmed, so a file that will not fit
				// is declined without creating the output stream.
				if(!_outputFile.HasEnoughSpace(size)) {
					Logger.Warn("CSC: Not enough space available to get file size: {0} command [{1}]", size, this);
					return false;
				}

				if(!client.SendString("OK")) {
					Logger.Warn("CSC: failed to send confirmation for file size: {0} command [{1}]", size, this);
					return false;
				}

				// The stream is disposed on every path out of this block, including the
				// short-transfer return. A size of 0 succeeds with an empty output, because
				// GetFile returns 0 at once.
				using(var fs = _outputFile.CreateOutputStream(size)) {
					var xfered = client.GetFile(fs, size, callback);
					// GetFile returns fewer bytes than size after a short read, a cancelled
					// callback or a swallowed exception. For example, a 20000-byte file cut off
					// after two 8192-byte chunks returns 16384 and fails here.
					if(xfered != size) {
						Logger.Warn("CSC: Failure to get entire file. Read: {0}  Expected: {1} command [{2}]", xfered, size, this);
						return false;
					}
					Logger.Info("Recieved file: {0} {1}", xfered, this);
				}
			} catch(Exception ex) {
				exception = ex;
				Logger.Error(ex, "CSC: Exception: " + this);
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Upload that, after the file has been sent, waits for the server to answer "OK" before
	/// reporting success.
	/// </summary>
	internal class ClientSendCommand : ClientSendFile {
		private const string OK_STR = "OK";
		private const int MaxRetries = 5;
		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		public ClientSendCommand(IInputFile inputData, String username, String jobName)
			: base(inputData, username, jobName) {
		}

		/// <summary>
		/// If the upload itself failed, the status is never read and the upload's exception, if
		/// any, is passed on.
		/// </summary>
		public override bool ProcessRequest(IRpcClient client, RpcClientCallback callback, out Exception exception) {
			try {
				exception = null;
				Exception ex;
				if(!base.ProcessRequest(client, callback, out ex)) {
					exception = ex;
					Logger.Error("CSC: ** ERROR in ClientSendCommand.ProcessFileRequest command: [{0}].", this);
					return false;
				}
				return PrinterCommandStatusOK(client);
			} catch(Exception ex) {
				Logger.Error(ex, "CSC: Exception in ClientSendCommand.ProcessFileRequest command: [{0}]", this);
				exception = ex;
				return false;
			}
		}

		/// <summary>
		/// Reads once and then retries up to MaxRetries times, so at most six reads, each of which
		/// may wait out the full receive timeout. The match against "OK" ignores case.
		/// </summary>
		private bool PrinterCommandStatusOK(IRpcClient client) {
			var i = 0;
			var status = client.ReceiveString(OK_STR);
			for(; !status && i < MaxRetries; status = client.ReceiveString(OK_STR), i++) ;
			if(!status) {
				Logger.Error("Exiting CSC ClientSendCommand.GetPrinterCommandStatus status: [{0}], retries: [{1}]", this, i);
			}
			return status;
		}
	}

	/// <summary>
	/// Uploads a file in three stages. CheckFile first asks the server for a destination name. The
	/// sender, job and base name are then announced, and the file is finally streamed to that
	/// destination.
	/// </summary>
	internal class ClientSendFile : IRpcRequest {
		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
		private readonly IInputFile _inputFile;
		private readonly String _username;
		private readonly String _jobname;

		public ClientSendFile(IInputFile inputFile, String username, String jobName) {
			_inputFile = inputFile;
			_username = username;
			_jobname = jobName;
		}

		public override string ToString() {
			return String.Format("ClientSendFile [SendFilename: {0}, Username: {1}, Jobname: {2}]", _inputFile, _username,
				_jobname);
		}

		/// <summary>
		/// step records the last stage reached so the exception log shows where the exchange broke;
		/// it stays 0 throughout CheckFile.
		/// </summary>
		public virtual bool ProcessRequest(IRpcClient client, RpcClientCallback callback, out Exception exception) {
			var step = 0;
			try {
				var ext = _inputFile.Extension;
				// A name such as "part.cmb.gz" keeps both suffixes and gives "command.cmb.gz";
				// other files use "command" plus the input file's Extension.
				if(_inputFile.Name.EndsWith(".cmb.gz", StringComparison.InvariantCultureIgnoreCase)) {
					ext = ".cmb.gz";
				}
				var baseFilename = "command" + ext;
				step = 0;
				String destFilename;
				// CheckFile assigns the out exception here. Later steps that return false
				// therefore leave it null, and only the catch below replaces it.
				if(!CheckFile(client, baseFilename, out exception, out destFilename)) {
					return false;
				}
				step = 1;
				// send request
				if(!client.SendString("SendFile")) {
					Logger.Error("CSC: send file failed file:[{0}] command:[{1}] ", _inputFile.FullName, this);
					return false;
				}

				step = 2;
				// send username
				if(!client.SendString(_username)) {
					Logger.Error("CSC: send user name failed file:[{0}] command:[{1}] ", _inputFile.FullName, this);
					return false;
				}

				step = 3;
				// send job name
				if(!client.SendString(_jobname)) {
					Logger.Error("CSC: send jobname name failed file:[{0}] command:[{1}] ", _inputFile.FullName, this);
					return false;
				}

				step = 4;
				// send dest file name
				if(!client.SendString(baseFilename)) {
					Logger.Error("CSC: send basename failed file:[{0}] command:[{1}]  basename [{2}]", _inputFile.FullName, this,
						baseFilename);
					return false;
				}

				step = 5;
				// send file. processing callback is being called from here
				if(!client.SendFile(destFilename, _inputFile, callback)) {
					Logger.Error("CSC: send file failed file:[{0}] command:[{1}]  basename [{2}]", _inputFile.FullName, this,
						baseFilename);
					return false;
				}

				return true;
			} catch(Exception ex) {
				exception = ex;
				Logger.Error(ex, "CSC: Exception in ClientSendFile.ProcessFileRequest command:[{0}] last step:{1}", this, step);
				return false;
			}
		}

		/// <summary>
		/// Sends "CheckFile", the base name and the length as decimal text, then expects "OK". Any
		/// non-empty reply after that is accepted as the destination name.
		/// </summary>
		private bool CheckFile(IRpcClient client, string baseFilename, out Exception exception, out String destFilename) {
			destFilename = "";
			try {
				exception = null;
				if(!client.SendString("CheckFile")) {
					Logger.Error("CSC: Check file failed file:[{0}] command:[{1}] ", _inputFile.FullName, this);
					return false;
				}
				if(!client.SendString(baseFilename)) {
					Logger.Error("CSC: Check file failed send basename:[{0}] command:[{1}] ", baseFilename, this);
					return false;
				}
				if(!client.SendString(_inputFile.Length.ToString())) {
					Logger.Error("CSC: Check file failed send length:[{0}] command:[{1}] ", _inputFile.Length, this);
					return false;
				}

				if(!client.ReceiveString("OK")) {
					Logger.Error("CSC: Check file failed to recieve confirmation for length:[{0}] command:[{1}] ", _inputFile.Length, this);
					return false;
				}
				if(!client.ReceiveString(filename => !String.IsNullOrEmpty(filename), out destFilename)) {
					Logger.Error("CSC: Check file failed to get destination file:[{0}] command:[{1}] ", _inputFile.FullName, this);
					return false;
				}
				return true;
			} catch(Exception ex) {
				exception = ex;
				Logger.Error(ex, "CSC: Check file Exception file:[{0}] command:[{1}] ", _inputFile.FullName, this);
				return false;
			}
		}
	}
}
