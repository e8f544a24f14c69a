/*
 * A request runs its whole exchange over an IRpcClient and reports progress through the percentage
 * callback.
 */
using System;

namespace CommServerClient.Rpc {
	public delegate bool RpcClientCallback(float percent);

	public interface IRpcRequest {
		bool ProcessRequest(IRpcClient client, RpcClientCallback callback, out Exception ex);
	}
}
