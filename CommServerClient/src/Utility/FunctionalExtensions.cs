/*
 * Tee runs an action and returns the same instance for chaining; Map applies a function and
 * returns its result.
 */
using System;

namespace CommServerClient.Utility {
	public static class FunctionalExtensions {
		public static T Tee<T>(this T instance, Action<T> action) {
			action(instance);
			return instance;
		}

		public static TResult Map<TSource, TResult>(this TSource instance, Func<TSource, TResult> fn) {
			return fn(instance);
		}
	}
}
