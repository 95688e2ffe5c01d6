/*
 * Array helpers that treat a null array as empty, so searches return default or -1 and loops do
 * nothing. Searches scan from index 0 and stop at the first match.
 */
using System;

public static class ArrayExtension {
	public static TSource Find<TSource>(this TSource[] arr, Func<TSource, bool> predicate) {
		if (arr != null) {
			int len = arr.Length;
			for (int i = 0; i < len; i++) {
				TSource obj = arr[i];
				if (predicate(obj)) {
					return obj;
				}
			}
		}
		return default(TSource);
	}

	public static void ForEach<T>(this T[] arr, Action<T> action) {
		if (arr == null) {
			return;
		}

		var len = arr.Length;
		for (int i = 0; i < len; i++) {
			var obj = arr[i];
			action(obj);
		}
	}

	public static void ForEachIndex<T>(this T[] arr, Action<T, int> action) {
		if (arr == null) {
			return;
		}

		var len = arr.Length;
		for (int i = 0; i < len; i++) {
			var obj = arr[i];
			action(obj, i);
		}
	}

	/// <summary>
	/// Returns null for a null array or for an index outside 0..Length-1. For example, index 3 on a
	/// 3-element array gives null.
	/// </summary>
	public static T GetSafe<T>(this T[] arr, int index) where T : class {
		if (arr != null && 0 <= index && index < arr.Length) {
			return arr[index];
		} else {
			return null;
		}
	}

	public static int FindIndex<T>(this T[] arr, Predicate<T> predicate) {
		if (arr != null) {
			var len = arr.Length;
			for (int i = 0; i < len; i++) {
				T obj = arr[i];
				if (predicate(obj)) {
					return i;
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// A null value gives -1 without scanning. Otherwise each element is compared with
	/// value.Equals.
	/// </summary>
	public static int FindIndex<T>(this T[] arr, T value) {
		if (value == null) {
			return -1;
		}
		return arr.FindIndex(p => value.Equals(p));
	}
}
