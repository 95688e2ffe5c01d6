/*
 * Resolves type names in the project script assembly and lists instance fields with base classes
 * first.
 */
using System;
using System.Reflection;
using System.Collections.Generic;

public static class TypeUtility {
	public static Type GetEngineType(string name) {
		if (name.IsEmpty()) return null;

		// Qualifies the name with Assembly-CSharp; Type.GetType returns null when no such type
		// exists.
		string type_name = string.Format("{0}, Assembly-CSharp", name);
		var type = Type.GetType(type_name);
		return type;
	}

	/// <summary>
	/// フィールドのリストを上層から並び替えて取得します
	/// </summary>
	/// <returns>The sorted fields.</returns>
	/// <param name="realType">Type.</param>
	public static FieldInfo[] GetSortedField(Type realType) {
		List<FieldInfo> fieldz = new List<FieldInfo>();
		while (realType != null) {
			var temp = realType.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			// Each base class is inserted in front, so for B : A the fields of A come before those
			// of B.
			fieldz.InsertRange(0, temp);
			realType = realType.BaseType;
		}
		return fieldz.ToArray();
	}
}
