/*
 * Creates a disposable through factory, returns fn's result, and disposes it even when fn throws.
 */
using System;

namespace CommServerClient.Utility {
	public static class Disposable {
		public static TResult Using<TDisposable, TResult>(Func<TDisposable> factory, Func<TDisposable, TResult> fn)
			where TDisposable : IDisposable {
			using (var disposable = factory()) {
				return fn(disposable);
			}
		}
	}
}
