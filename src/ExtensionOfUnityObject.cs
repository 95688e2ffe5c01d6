/*
 * Helpers for walking and querying Unity transform hierarchies and object arrays. Lookups by name
 * go through Transform.Find, so a name is a path relative to the target, such as "Panel/Button",
 * and a miss returns null instead of throwing. The array helpers return null for a null input
 * array, and the Exist variants drop entries that lack the requested type.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Extension of unity object.
/// </summary>
public static class ExtensionOfUnityObject {
	/// <summary>
	/// Gets the child all.
	/// </summary>
	/// <returns>The child all.</returns>
	/// <param name="target">Target.</param>
	public static Transform[] GetChildAll(this Transform target) {
		// Only direct children are returned, in sibling order; grandchildren are not included.
		List<Transform> temp = new List<Transform>();
		var num = target.childCount;
		for (int i = 0; i < num; i++) {
			var child = target.GetChild(i);
			temp.Add(child);
		}
		return temp.ToArray();
	}

	/// <summary>
	/// Gets the com all.
	/// </summary>
	/// <returns>The com all.</returns>
	/// <param name="target">Target.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T[] GetComponentAll<T>(this Transform target) where T : Component {
		// Depth-first pre-order: the target's own component comes first, then each child's subtree
		// in sibling order. For a target with children A and B, where A has child A1, the order is
		// target, A, A1, B, skipping any that lack T.
		List<T> ary = new List<T>();
		var obj = target.GetComponent<T>();
		if (obj != null) {
			ary.Add(obj);
		}
		var childCount = target.childCount;
		for(int i = 0; i < childCount; i++) {
			var child = target.GetChild(i);
			ary.AddRange(child.GetComponentAll<T>());
		}
		return ary.ToArray();
	}

	/// <summary>
	/// GameObject overload; the Component overloads below do the same through target.transform.
	/// </summary>
	public static T FindComponent<T>(this GameObject target, string name) where T : Component {
		var obj = target.transform.Find(name);
		if (obj != null) {
			return obj.GetComponent<T>();
		}
		return null;
	}

	public static T FindComponent<T>(this Component target, string name) where T : Component {
		var obj = target.transform.Find(name);
		if (obj != null) {
			return obj.GetComponent<T>();
		}
		return null;
	}

	/// <summary>
	/// Non-generic form for a type known only at run time; the result is typed as Component.
	/// </summary>
	public static Component FindComponent(this GameObject target, string name, System.Type type) {
		var obj = target.transform.Find(name);
		if (obj != null) {
			return obj.GetComponent(type);
		}
		return null;
	}

	public static Component FindComponent(this Component target, string name, System.Type type) {
		var obj = target.transform.Find(name);
		if (obj != null) {
			return obj.GetComponent(type);
		}
		return null;
	}

	public static GameObject FindObject(this GameObject target, string name) {
		var obj = target.transform.Find(name);
		if (obj != null) {
			return obj.gameObject;
		}
		return null;
	}

	public static GameObject FindObject(this Component target, string name) {
		var obj = target.transform.Find(name);
		if (obj != null) {
			return obj.gameObject;
		}
		return null;
	}

	/// <summary>
	/// コンポーネントが存在するものだけ返す
	/// </summary>
	/// <returns>The existings component.</returns>
	/// <param name="targets">Targets.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T[] GetExistsComponent<T>(this GameObject[] targets) where T : Component {
		if (targets == null) {
			return null;
		}

		List<T> ret = new List<T>();
		var length = targets.Length;
		for(int i = 0; i < length; i++) {
			// Elements must be non-null. Those without the component are skipped, so the result
			// can be shorter than targets.
			T child = targets[i].GetComponent<T>();
			if (child != null) {
				ret.Add(child);
			}
		}
		return ret.ToArray();
	}

	public static T[] ConvertObject<T>(this Object[] targets) where T : Object {
		if (targets == null) {
			return null;
		}
		var length = targets.Length;
		T[] ret = new T[length];
		for (int i = 0; i < length; i++) {
			// Positions are kept: an element that is not a T becomes null, so ret has the same
			// length as targets.
			T obj = targets[i] as T;
			ret[i] = obj;
		}
		return ret;
	}

	public static T[] ConvertExistObject<T>(this Object[] targets) where T : Object {
		if (targets == null) {
			return null;
		}
		List<T> ret = new List<T>();
		var length = targets.Length;
		for (int i = 0; i < length; i++) {
			// Unlike ConvertObject, non-matching elements are dropped rather than left as null.
			var obj = targets[i] as T;
			if (obj != null) {
				ret.Add(obj);
			}
		}
		return ret.ToArray();
	}
}
