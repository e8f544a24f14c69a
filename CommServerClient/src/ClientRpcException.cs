/*
 * Exception type for client RPC failures, built from a message and an optional inner exception.
 */
using System;

namespace CommServerClient {
	public class ClientRpcException : Exception {
		public ClientRpcException(String message) : base(message) { }

		public ClientRpcException(String message, Exception innerException) : base(message, innerException) { }
	}
}
