/*
 * Placed in System.Linq, so ForEach is available on any sequence wherever that namespace is
 * imported.
 */
using System;
using System.Collections.Generic;

namespace System.Linq {
	public static class EnumerableExtension {
		public static void ForEach<T>(this IEnumerable<T> arr, Action<T> action) {
			foreach(var obj in arr) {
				action(obj);
			}
		}
	}
}
