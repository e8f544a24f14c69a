/*
 * TCP client that connects to a fixed port when constructed. It exchanges fixed 64-byte,
 * zero-padded string frames and raw file bodies. SendString and the private ReceiveString sit on
 * WriteBytesWithTimeout and ReceiveBytesWithTimeout, which poll the socket once per second and
 * give up after a countdown taken from the timeouts given in seconds. SendFile and GetFile add a
 * size handshake, 8192-byte chunks, percentage callbacks and a closing "Transferred: N" report.
 * The instance holds one shared _buffer with no locking: each SendString replaces it, and the next
 * string read reuses it.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using FDMStatusTypes.FileIO;
using NLog;

namespace CommServerClient.Rpc {
	public class RpcSocketClient : IRpcClient {
		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
		/// <summary>
		/// Winsock error codes matched against SocketException.ErrorCode in InternalConnect to
		/// choose the exception type.
		/// </summary>
		private const int WSAETIMEDOUT = 0x274C;
		private const int WSAECONNREFUSED = 0x274D;
		private const int WSAEADDRNOTAVAIL = 0x2741;
		private const int WSAEHOSTUNREACH = 0x2751;
		private const int WSAENETUNREACH = 0x2743;
		/// <summary>
		/// Poll takes microseconds, so each poll lasts at most one second and the countdowns below
		/// count seconds.
		/// </summary>
		private const int OneSecondPollIntervalInMicroSec = 1000000;
		private readonly Socket _socket;
		/// <summary>
		/// Holds 64 bytes after the constructor and after any SendString, which is the frame size
		/// ReceiveString reads into.
		/// </summary>
		private byte[] _buffer;
		private readonly Encoding _enc;
		private readonly int _recieveTimeOutInSec;
		private readonly int _sendTimeOutInSec;
		private readonly short _ttl;
		private readonly IPEndPoint _remoteEP;
		/// <summary>
		/// Holds the result of the connect made in the constructor; the Lazy only returns that
		/// stored value and never reconnects.
		/// </summary>
		private readonly Lazy<bool> _connected;

		/// <summary>
		/// Connects before returning, so construction either yields a connected client or throws.
		/// </summary>
		public RpcSocketClient(IPAddress address, int recieveTimeOutInSec, int sendTimeOutInSec, short ttl,
			Func<IRpcClient, bool> retryFunction) {
			_remoteEP = new IPEndPoint(address, 53742);
			_socket = new Socket(_remoteEP.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
			_buffer = new Byte[64];
			_enc = Encoding.UTF8;
			_recieveTimeOutInSec = recieveTimeOutInSec;
			_sendTimeOutInSec = sendTimeOutInSec;
			_ttl = ttl;
			var connected = Connect(retryFunction);
			_connected = new Lazy<bool>(() => connected);
		}

		public bool Connected {
			get { return _connected.Value; }
		}

		/// <summary>
		/// Only a timeout is retried. If retryFunc exists and returns true, one more attempt is
		/// made, and its failure propagates; other failures, or a declined retry, rethrow.
		/// </summary>
		public bool Connect(Func<IRpcClient, bool> retryFunc) {
			try {
				return InternalConnect();
			} catch(SocketClientTimeoutException) {
				if(retryFunc != null && retryFunc(this)) {
					return InternalConnect();
				}
				throw;
			}
		}

		/// <summary>
		/// Returns true or throws and never returns false, so Connected is true for any constructed
		/// instance. The 64-byte send buffer and the TTL are set before connecting; the millisecond
		/// timeouts are set after.
		/// </summary>
		private bool InternalConnect() {
			_socket.SendBufferSize = 64;
			_socket.Ttl = _ttl;
			try {
				_socket.Connect(_remoteEP);

				_socket.ReceiveTimeout = _recieveTimeOutInSec*1000;
				_socket.SendTimeout = _sendTimeOutInSec*1000;
			} catch(SocketException sEx) {
				switch(sEx.ErrorCode) {
					case WSAETIMEDOUT:
						Logger.Warn(sEx, $"Timeout trying to connect to printer= {_remoteEP} code {sEx.ErrorCode}");
						throw new SocketClientTimeoutException("Connect to:" + _remoteEP + " Timed Out!", sEx, sEx.ErrorCode);
					case WSAENETUNREACH:
					case WSAEHOSTUNREACH:
						Logger.Warn(sEx, $"Attempt to connect to printer= {_remoteEP}  failed, code {sEx.ErrorCode}");
						throw new SocketClientUncreachableNetworkException("Connect to: " + _remoteEP + " failed. Network is not reachable",
							sEx, sEx.ErrorCode);
					case WSAEADDRNOTAVAIL:
					case WSAECONNREFUSED:
						Logger.Warn(sEx, $"Attempt to connect to printer= {_remoteEP}  failed, code {sEx.ErrorCode}");
						// The message ends in " Refused!" for a refused connection and in " Bad
						// address!" for an unavailable address.
						throw new SocketClientWrongIPException("Connect to:" + _remoteEP + (sEx.ErrorCode == WSAECONNREFUSED ? " Refused!" : " Bad address!"), sEx,
							sEx.ErrorCode);
					default:
						Logger.Error(sEx, $"Connection Error trying to connect to printer= {_remoteEP} code {sEx.ErrorCode}");
						throw new SocketClientRpcException("Connect to:" + _remoteEP + " failed.", sEx, sEx.ErrorCode);
				}
			} catch(ClientRpcException csEx) {
				throw csEx;
			} catch(Exception ex) {
				Logger.Error(ex, $"Error trying to connect to printer= {_remoteEP}");
				throw new ClientRpcException("Connect to:" + _remoteEP + " failed.", ex);
			}
			return true;
		}

		public override String ToString() {
			return _remoteEP + " handle:" + _socket.Handle;
		}

		/// <summary>
		/// Millisecond value on the socket itself. Changing it does not alter the per-second poll
		/// countdown, which uses the seconds passed to the constructor.
		/// </summary>
		public int ReceiveTimeout {
			get { return _socket.ReceiveTimeout; }
			set { _socket.ReceiveTimeout = value; }
		}

		public int SendTimeout {
			get { return _socket.SendTimeout; }
			set { _socket.SendTimeout = value; }
		}

		/// <summary>
		/// Does not reconnect; it only reports the result of the constructor's attempt and logs
		/// when that value was already read.
		/// </summary>
		public Boolean Connect() {
			if(_connected.IsValueCreated) {
				Logger.Info("Connection attempt already made");
			}
			return _connected.Value;
		}

		public Boolean ReceiveString(String expected) {
			String recv;
			// Case-insensitive match; the received text is discarded.
			return ReceiveString(str => String.Equals(str, expected, StringComparison.InvariantCultureIgnoreCase), out recv);
		}


		/// <summary>
		/// A null predicate accepts any string, including the empty string returned on timeout. A
		/// rejected "JobReportExpired" reply throws ArgumentException instead of returning false.
		/// </summary>
		public Boolean ReceiveString(Func<String, Boolean> predicate, out String recv) {
			recv = ReceiveString();
			if(predicate == null) {
				return true;
			}

			if(!predicate(recv)) {
				if(recv == "JobReportExpired") {
					throw new ArgumentException(string.Format("JobReportExpired", recv, this));
				}

				Logger.Warn("Rpc:ReceiveString ERROR receiving  string = " + recv);
				return false;
			}

			return true;
		}

		public Boolean ReceiveInt(out int value) {
			int number = 0;
			String recv;
			// The predicate both validates and parses into number, so value is 0 for an empty or
			// non-numeric reply; "42" gives 42 and true.
			if(!ReceiveString(str => !String.IsNullOrEmpty(str) && int.TryParse(str, out number), out recv)) {
				Logger.Error("CS: ReceiveInt failed: value" + recv + " Rpc: " + this);
				value = number;
				return false;
			}
			value = number;
			return true;
		}

		/// <summary>
		/// Reads one 64-byte frame and cuts it at the first zero byte; even a partial frame is
		/// decoded. An empty result means nothing arrived before timeout or disconnect.
		/// </summary>
		private String ReceiveString() {
			String retVal = String.Empty;
			bool bTimedOut;

			int bytesReceived = ReceiveBytesWithTimeout(_buffer.Length, _buffer, out bTimedOut);
			if(bytesReceived != 0) {
				retVal = _enc.GetString(_buffer, 0, bytesReceived);
				int terminationIndx = retVal.IndexOf('\0');

				if(terminationIndx < 0) {
					// A frame with no zero byte, such as a full 64-byte message, is rejected here.
					throw new ArgumentException(String.Format("Received not null terminated string: [{0}] Rpc:[{1}]", retVal, this));
				}
				retVal = retVal.Substring(0, terminationIndx);
			}

			return retVal;
		}

		/// <summary>
		/// Every message goes out as exactly 64 bytes: shorter text is zero-padded and longer text
		/// is cut to its first 64 bytes. For example, "OK" is sent as 2 bytes followed by 62 zeros.
		/// </summary>
		public Boolean SendString(String message) {
			_buffer = _enc.GetBytes(message);
			if(_buffer.Length != 64) {
				var oldLen = _buffer.Length;
				Array.Resize(ref _buffer, 64);
				for(var i = oldLen; i < _buffer.Length; i++)
					_buffer[i] = 0;
			}

			bool bTimedOut;
			int sentCount = WriteBytesWithTimeout(_buffer.Length, _buffer, out bTimedOut);
			// Success needs the whole 64-byte frame sent before the send countdown runs out.
			if(sentCount != 64) {
				Logger.Warn("CS: SendString failed: " + message + " sent:" + sentCount + " Rpc: " + this);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Wire order: "SendFile", the destination name, expect "OK", the size as text, expect
		/// "OK", the raw body, then a reply "Transferred: N". Returns true only when N equals the
		/// file size.
		/// </summary>
		public Boolean SendFile(String fileType, IInputFile inputFile, RpcClientCallback callback) {
			Boolean retVal = false;
			var postBasicInfo = " Rpc: " + this + " name:" + inputFile;
			var basicInfo = " fileType:" + fileType + " fileName: " + inputFile + postBasicInfo;
			Logger.Info("Rpc:SendFile 1: send SendFile. Thread: " + Thread.CurrentThread.ManagedThreadId + postBasicInfo);
			if(!SendString("SendFile")) {
				Logger.Warn("Rpc:SendFile 1: ERROR sending SendFile " + basicInfo);
				return false;
			}

			Logger.Info("Rpc:SendFile 2: send destination file name. fileType:" + fileType + postBasicInfo);
			if(!SendString(fileType)) {
				Logger.Warn("Rpc:SendFile 2: ERROR sending dest file name." + basicInfo);
				return false;
			}

			Logger.Info("Rpc:SendFile 3: receive OK." + postBasicInfo);
			if(!ReceiveString("OK")) {
				Logger.Warn("Rpc:SendFile 3: ERROR receiving OK ack." + basicInfo);
				return false;
			}

			long fileSize = inputFile.Length;
			Logger.Info("Rpc:SendFile 4: send file size: " + fileSize + postBasicInfo);
			if(!SendString(fileSize.ToString())) {
				Logger.Warn("Rpc:SendFile 4: ERROR sending file size." + basicInfo);
				return false;
			}

			Logger.Info("Rpc:SendFile 5: receive OK." + postBasicInfo);
			if(!ReceiveString("OK")) {
				Logger.Warn("Rpc:SendFile 5: ERROR receiving OK ack." + basicInfo);
				return false;
			}

			// onePercent is the byte step between progress callbacks. For 1,000,000 bytes it is
			// 10,000: the first call fires at 0 bytes and the next after the second 8192-byte
			// chunk, since 16384/10000 = 1. Files under 99 bytes give 0 and get only the final
			// callback.
			var onePercent = (fileSize + 1) / 100;
			var prevPercentSent = -1L;

			using(var stream = inputFile.CreateInputStream()) {
				var buffer = new Byte[8192];
				Int64 bytesSoFar = 0;
				while(bytesSoFar < fileSize) {
					if(onePercent > 0) {
						var percentSent = bytesSoFar/onePercent;
						if(percentSent != prevPercentSent) {
							prevPercentSent = percentSent;
							if(!InvokeCallback(callback, bytesSoFar, fileSize)) {
								Logger.Warn("Rpc:SendFile 6:Interrupted." + bytesSoFar + basicInfo);
								return false;
							}
						}
					}

					// The last chunk is trimmed to the bytes left, so 20000 bytes go out as 8192,
					// 8192 and 3616.
					int bytesToRead = 8192;
					if(bytesToRead > (fileSize - bytesSoFar)) {
						bytesToRead = (int) (fileSize - bytesSoFar);
					}

					// A short read from the stream ends the upload with false instead of retrying.
					int bytesReadFromFile = stream.Read(buffer, 0, bytesToRead);
					if(bytesReadFromFile != bytesToRead) {
						Logger.Warn("Rpc:SendFile 6: ERROR reading specified bytes from file. bytesReadFromFile:" + bytesReadFromFile +
						            " bytesToSend:" + bytesToRead + basicInfo);
						return false;
					}
					Logger.Trace("Rpc:SendFile 6: sending bytes {0}:{1} ", bytesToRead, postBasicInfo);
					// Body bytes go straight to the socket, bypassing the 64-byte framing and the
					// poll countdown.
					if(_socket.Send(buffer, bytesToRead, SocketFlags.None) != bytesToRead) {
						Logger.Warn("Rpc:SendFile 6: ERROR sending file body to client." + basicInfo);
						return false;
					}

					bytesSoFar += bytesToRead;
				}

				Logger.Info("Rpc:SendFile 6: sent bytes {0}:{1}:{2} ", bytesSoFar, fileSize, postBasicInfo);
				// Reports the final percentage; a false return from the callback here still fails
				// the upload even though every byte was sent.
				if(!InvokeCallback(callback, bytesSoFar, fileSize)) {
					Logger.Warn("Rpc:SendFile 6:Interrupted final." + bytesSoFar + basicInfo);
					return false;
				}
			}

			// Empty if nothing arrives in time, which falls through to the error branch below.
			var transferredString = ReceiveString();
			const string expectedPrefix = "Transferred: ";
			if(transferredString.StartsWith(expectedPrefix)) {
				int transferred;
				if(int.TryParse(transferredString.Substring(expectedPrefix.Length), out transferred)) {
					Logger.Info("Rpc:SendFile 7: received Transferred: " + transferred + postBasicInfo);
					retVal = transferred == fileSize;
					if(!retVal) {
						Logger.Warn("Rpc:SendFile 7: ERROR - client got {0} bytes, but file size was {1} {2}", transferred, fileSize, basicInfo);
					}
				} else {
					Logger.Warn("Rpc:SendFile 7: received invalid Transferred: " + transferred + transferredString + basicInfo);
				}
			} else {
				Logger.Warn("Rpc:SendFile 7: ERROR - expected [{0}] from client, got [{1}]. {2}", expectedPrefix, transferredString,
					basicInfo);
			}

			return retVal;
		}

		/// <summary>
		/// Receives fileSize raw bytes into fs in chunks of at most 8192 and returns the count
		/// written. After a short read it still sends "Transferred: N" with the count so far.
		/// Exceptions are logged and swallowed, so callers see failure only as a count below
		/// fileSize.
		/// </summary>
		public Int32 GetFile(System.IO.Stream fs, int fileSize, RpcClientCallback callback) {
			Int32 bytesRead = 0;
			try {
				// A zero or negative size returns 0 at once, with no report and no callback.
				if(fileSize <= 0) {
					return 0;
				}

				byte[] recvData = new Byte[8192];
				int onePercent = (fileSize + 1)/ 100;
				int prevPercentRecieved = -1;
				bytesRead = 0;

				while(bytesRead < fileSize) {
					if(onePercent > 0) {
						var percentRecieved = bytesRead/onePercent;
						if(percentRecieved != prevPercentRecieved) {
							prevPercentRecieved = percentRecieved;
							if(!InvokeCallback(callback, bytesRead, fileSize)) {
								// Cancellation returns without sending the Transferred report or
								// making the final callback.
								return bytesRead;
							}
						}
					}

					int bytesToRead = 8192;
					if(bytesToRead > fileSize - bytesRead) {
						bytesToRead = fileSize - bytesRead;
					}
					bool timedOut;
					var bytesReceived = ReceiveBytesWithTimeout(bytesToRead, recvData, out timedOut);
					Logger.Trace("Rpc:GetFile read byte count: " + bytesReceived + " Rpc: " + this + " timeout:" + timedOut.ToString());
					// A chunk that arrives short, through timeout or disconnect, ends the loop,
					// and that partial chunk is not written to fs.
					if(bytesReceived != bytesToRead) {
						break;
					}
					bytesRead += bytesReceived;
					fs.Write(recvData, 0, bytesReceived);
				}
				SendString("Transferred: " + bytesRead);
			} catch(Exception ex) {
				Logger.Error(ex, "CS: Exception: " + ex.Message);
			}
			// Runs after a normal finish or a caught exception and reports the final percentage.
			InvokeCallback(callback, bytesRead, fileSize);
			return bytesRead;
		}

		/// <summary>
		/// Converts bytes to a percentage for the callback, so 4096 of 8192 passes 50. A null
		/// callback or a zero total counts as continuing.
		/// </summary>
		private bool InvokeCallback(RpcClientCallback callback, long bytesSoFar, long total) {
			if(total == 0 || callback == null) {
				return true;
			}

			if(!callback((float) (100.0*bytesSoFar/total))) {
				Logger.Info("Transfer interrupted so far:" + bytesSoFar + " of:" + total + "Rpc:" + this);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Probes the socket with a non-blocking zero-byte send and reports true only when that
		/// send throws the error code named below. The original blocking mode is restored in
		/// finally.
		/// </summary>
		static bool IsConnected(Socket socket) {
			bool blockingState = socket.Blocking;
			try {
				byte[] tmp = new byte[1];

				socket.Blocking = false;
				socket.Send(tmp, 0, SocketFlags.None);
				return false;
			} catch(SocketException e) {
				// 10035 == WSAEWOULDBLOCK
				if(e.NativeErrorCode.Equals(10035))
					return true;
				else
					return false;
			} finally {
				socket.Blocking = blockingState;
			}
		}

		/// <summary>
		/// Fills buffer from index 0 until bytesToGet bytes are in or the countdown ends, and
		/// returns how many arrived. A buffer smaller than the request, or a non-positive count,
		/// returns 0 without reading.
		/// </summary>
		private Int32 ReceiveBytesWithTimeout(Int32 bytesToGet, Byte[] buffer, out Boolean bTimedOut) {
			Int32 bytesReceived = 0;
			bTimedOut = false;

			if(buffer.Length < bytesToGet) {
				return 0;
			}

			if(bytesToGet <= 0) {
				Logger.Trace("Rpc: ReceiveBytesWithTimeout: bytesToGet: " + bytesToGet + " Rpc:" + this);
				return 0;
			}

			// Starts at the receive timeout in seconds. Each idle one-second poll lowers it, and
			// the read fails once it goes below zero, so a 5-second timeout allows six idle polls
			// before any data arrives.
			var timeoutCountdown = _recieveTimeOutInSec;
			while(!bTimedOut && bytesReceived < bytesToGet) {
				if(_socket.Poll(OneSecondPollIntervalInMicroSec, SelectMode.SelectRead)) {
					// A readable socket with nothing available is treated as either idle or
					// closed, as IsConnected decides.
					if(_socket.Available == 0) {
						if(IsConnected(_socket)) {
							// Connection is open but there is no data to read.
							timeoutCountdown = TimeoutCountdown("Connection is still open, but no data is available.", bytesToGet,
								ref bTimedOut, timeoutCountdown, bytesReceived);
						} else {
							// Disconnected
							Logger.Warn("Rpc: Connection is no longer active: " + bytesReceived + " Total Requested: " + bytesToGet +
							            " Rpc: " + this + " TimeoutCountdown: " + timeoutCountdown);
							bTimedOut = true;
						}
					} else {
						// Once any data arrives the countdown drops to 0, so the next idle poll
						// takes it to -1 and ends the read.
						timeoutCountdown = 0;
						var toRead = bytesToGet - bytesReceived;
						bytesReceived += _socket.Receive(buffer, bytesReceived, toRead, SocketFlags.None);
						if(bytesReceived != bytesToGet) {
							Logger.Trace("Rpc: ReceiveBytesWithTimeout partial receive. Total Received: " + bytesReceived + " Total Requested: " +
							             bytesToGet + " Rpc: " + this);
						}
					}
				} else {
					timeoutCountdown = TimeoutCountdown("Poll timed out.", bytesToGet, ref bTimedOut, timeoutCountdown, bytesReceived);
				}
			}
			return bytesReceived;
		}

		/// <summary>
		/// Decrements the countdown and sets bTimedOut once it goes below zero; the caller keeps
		/// the returned value.
		/// </summary>
		private Int32 TimeoutCountdown(string msg, Int32 bytesToGet, ref Boolean bTimedOut, Int32 timeoutCountdown, Int32 bytesReceived) {
			timeoutCountdown--;
			Logger.Info("Rpc: ReceiveBytesWithTimeout: left: " + timeoutCountdown);
			if(timeoutCountdown < 0) {
				Logger.Warn("Rpc: ReceiveBytesWithTimeout timeout on Socket.Poll. " + msg + " Total Received: " + bytesReceived +
				            " Total Requested: " + bytesToGet + " Rpc: " + this + " TimeoutCountdown: " + timeoutCountdown);
				bTimedOut = true;
			}
			return timeoutCountdown;
		}

		/// <summary>
		/// Uses the same one-second poll countdown as the read side, starting from the send
		/// timeout. Each writable poll sends from the start of buffer and adds what Send returned.
		/// </summary>
		private Int32 WriteBytesWithTimeout(Int32 bytesToSend, Byte[] buffer, out Boolean bTimedOut) {
			Int32 bytesSent = 0;
			bTimedOut = false;

			if(buffer.Length < bytesToSend) {
				return 0;
			}

			if(bytesToSend <= 0) {
				Logger.Trace("Rpc: WriteBytesWithTimeout: bytesToSend: " + bytesToSend + "Rpc:" + this);
				return 0;
			}

			int timeoutCountdown = _sendTimeOutInSec;
			while(!bTimedOut && bytesSent < bytesToSend) {
				if(_socket.Poll(OneSecondPollIntervalInMicroSec, SelectMode.SelectWrite)) {
					bytesSent += _socket.Send(buffer, bytesToSend, SocketFlags.None);
				} else {
					timeoutCountdown--;
					Logger.Info("Rpc: WriteBytesWithTimeout: left: " + timeoutCountdown + " Rpc:" + this);
					if(timeoutCountdown < 0) {
						Logger.Warn("Rpc: WriteBytesWithTimeout timeout on Socket.Poll. Total Sent: " + bytesSent + " Total Requested: " +
						            bytesToSend + " Rpc: " + this + " TimeoutCountdown: " + timeoutCountdown);
						bTimedOut = true;
					}
				}
			}
			return bytesSent;
		}

		/// <summary>
		/// Shuts down both directions, logging and swallowing any error; the socket itself is
		/// released only by Dispose.
		/// </summary>
		public void Shutdown() {
			try {
				_socket.Shutdown(SocketShutdown.Both);
			} catch(Exception ex) {
				Logger.Error(ex, "Rpc: Error trying to shut down  RPC connection: " + _remoteEP);
				//ignore
			}
		}
		/// <summary>
		/// The finalizer passes false, which returns at once, so only an explicit Dispose closes
		/// the socket.
		/// </summary>
		~RpcSocketClient() {
			Dispose(false);
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Errors while disposing the socket are logged and ignored.
		/// </summary>
		private void Dispose(Boolean disposing) {
			if(!disposing) {
				return;
			}

			try {
				_socket.Dispose();
			} catch(Exception ex) {
				Logger.Error(ex, "Rpc: Error trying to shut down  RPC connection: " + _remoteEP);
				//ignore
			}
		}
	}
}
