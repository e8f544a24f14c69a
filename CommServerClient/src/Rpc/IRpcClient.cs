/*
 * Contract for the client side of a framed socket exchange: connect, send or expect short strings,
 * read an integer, and move a whole file in either direction while reporting percentage progress
 * through a callback.
 */
using System;
using System.IO;
using FDMStatusTypes.FileIO;


namespace CommServerClient.Rpc {
	public interface IRpcClient : IDisposable {
		Boolean Connect();
		Boolean ReceiveString(String expected);
		Boolean ReceiveString(Func<String, Boolean> predicate, out String destFilename);
		Boolean ReceiveInt(out int value);
		Boolean SendString(String message);
		Boolean SendFile(String fileType, IInputFile inputFile, RpcClientCallback callback);
		 Int32 GetFile(Stream fs, int fileSize, RpcClientCallback callback);
		int ReceiveTimeout { get; set; }
		int SendTimeout { get; set; }
	}
}
