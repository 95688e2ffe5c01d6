/// <summary>
/// Null-or-empty string tests as extension methods, which can be called on a null string.
/// </summary>
public static class ExtensionOfString {
	public static bool IsEmpty(this string str) {
		return string.IsNullOrEmpty(str);
	}

	public static bool IsExist(this string str) {
		return !string.IsNullOrEmpty(str);
	}
}
