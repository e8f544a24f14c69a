/*
 * Socket-level RPC failures that carry the socket error code. InternalConnect raises the three
 * subclasses, each marked IUserException, for a timeout, an unreachable network, and a refused or
 * unavailable address.
 */
using System;
using PrinterService.Exceptions;

namespace CommServerClient {
	public class SocketClientRpcException : ClientRpcException {
		public SocketClientRpcException(String message, Exception innerException, int errorCode)
			: base(message, innerException) {
			// A handler holding only an Exception can read the code from Data under "errorCode".
			Data["errorCode"] = errorCode;
		}
	}

	public class SocketClientUncreachableNetworkException : SocketClientRpcException, IUserException {
		public SocketClientUncreachableNetworkException(String message, Exception innerException, int errorCode)
			: base(message, innerException, errorCode) { }
	}

	public class SocketClientWrongIPException : SocketClientRpcException, IUserException {
		public SocketClientWrongIPException(String message, Exception innerException, int errorCode)
			: base(message, innerException, errorCode) { }
	}

	public class SocketClientTimeoutException : SocketClientRpcException, IUserException {
		public SocketClientTimeoutException(String message, Exception innerException, int errorCode)
			: base(message, innerException, errorCode) { }
	}
}
