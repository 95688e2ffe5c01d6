using System;
using System.Collections.Generic;

/// <summary>
/// Container extension.
/// </summary>
public static class ContainerExtension {
	/// <summary>
	/// To the new array.
	/// </summary>
	/// <returns>Array.</returns>
	/// <param name="newLength">New length.</param>
	/// <param name="arr">Arr.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T[] ToNewArray<T>(this T[] arr, int newLength) {
		// Copies the first min(old, new) elements into a fresh array, and a null source gives all
		// defaults. For example, 5 to 3 keeps items 0 to 2, and 3 to 5 leaves slots 3 and 4
		// default.
		var old_array = arr;
		var old_length = 0;
		if (old_array != null) {
			old_length = old_array.Length;
		}

		T[] new_array = new T[newLength];
		var min_len = UnityEngine.Mathf.Min(old_length, newLength);
		for (int i = 0; i < min_len; i++) {
			new_array[i] = old_array[i];
		}

		return new_array;
	}
	/// <summary>
	/// Fills to empty.
	/// </summary>
	/// <param name="arr">Arr.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static void FillToEmpty<T>(this T[] arr) where T : new() {
		// Every slot is overwritten, including slots that already hold objects.
		if (arr == null) {
			return;
		}

		var len = arr.Length;
		for(int i = 0; i < len; i++) {
			arr[i] = new T();
		}
	}

	/// <summary>
	/// A missing key returns default, while a null key throws from TryGetValue.
	/// </summary>
	public static ValueType GetSafe<KeyType, ValueType>(this Dictionary<KeyType, ValueType> dic, KeyType key) {
		ValueType ret;
		if (dic.TryGetValue(key, out ret)) {
			return ret;
		}
		return default(ValueType);
	}

	/// <summary>
	/// The new instance is stored, so later calls return that same object.
	/// </summary>
	public static ValueType GetOrCreate<KeyType, ValueType>(this Dictionary<KeyType, ValueType> dic, KeyType key) where ValueType: new() {
		ValueType ret;
		if (dic.TryGetValue(key, out ret)) {
			return ret;
		}
		ret = new ValueType();
		dic[key] = ret;
		return ret;
	}

	/// <summary>
	/// Returns a new List of the values in dictionary enumeration order; keys are dropped.
	/// </summary>
	public static List<ValueType> ToArray<KeyType, ValueType>(this Dictionary<KeyType, ValueType> dic) where ValueType: new() {
		List<ValueType> list = new List<ValueType>();
		foreach(var pair in dic) {
			list.Add(pair.Value);
		}
		return list;
	}

	/// <summary>
	/// Resizes the with object.
	/// </summary>
	/// <returns>The new instance.</returns>
	/// <param name="size">Size.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T[] ResizeWithObj<T>(this T[] arr, int size) where T : class, new() {
		// Growing fills new slots with fresh instances; shrinking drops the tail with no delete
		// callback.
		return arr.Resize(size, ()=>new T(), null);
	}

	/// <summary>
	/// Resizes the specified size.
	/// </summary>
	/// <returns>The new instance.</returns>
	/// <param name="size">Size.</param>
	/// <param name="createAction">Create action.</param>
	/// <param name="deleteAction">Delete action.</param>
	public static T[] Resize<T>(this T[] arr, int size,
		Func<T> createAction, Action<T> deleteAction) {
		// The same size returns the same array, not a copy. A null array throws here.
		if (arr.Length != size) {
			T[] new_arr = new T[size];
			if (arr.Length > size) {
				for(int i = 0; i < size; i++) {
					new_arr[i] = arr[i];
				}
				// Removed items go to deleteAction before the new array is returned.
				if (deleteAction != null) {
					for(int i = size; i < arr.Length; i++) {
						deleteAction(arr[i]);
					}
				}
			} else {
				for(int i = 0; i < arr.Length; i++) {
					new_arr[i] = arr[i];
				}
				// Without createAction the added slots stay default. For example, 2 to 4 copies
				// items 0 and 1 and creates items 2 and 3.
				if (createAction != null) {
					for(int i = arr.Length; i < size; i++) {
						new_arr[i] = createAction();
					}
				}
			}
			return new_arr;
		}
		return arr;
	}
}
