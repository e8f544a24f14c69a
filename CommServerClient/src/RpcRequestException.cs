/*
 * ClientRpcException subtype for request failures, with the same two constructors.
 */
using System;

namespace CommServerClient {
	public class RpcRequestException : ClientRpcException {
		public RpcRequestException(String message) : base(message) { }

		public RpcRequestException(String message, Exception innerException) : base(message, innerException) { }
	}
}
