/*
 * Converts between absolute paths, project asset paths beginning with "Assets", and
 * Resources-relative paths without extension. It also joins path pieces with single slashes.
 */
using System;
using System.Text;
using System.Collections.Generic;

public static class PathUtility {
	/// <summary>
	/// FullPathをアセットフォルダからの相対パスにする
	/// </summary>
	/// <returns>The full asset path.</returns>
	/// <param name="fullPath">Full path.</param>
	public static string FullToAsset(string fullPath) {
		// In the editor dataPath ends in "Assets". With "/proj/Assets" as dataPath,
		// "/proj/Assets/Tex/a.png" gives index 6 and the result "Assets/Tex/a.png". Paths outside
		// the project return an empty string.
		var path = UnityEngine.Application.dataPath;
		if (fullPath.StartsWith(path)) {
			var index = path.Length - "Assets".Length;
			var ret = fullPath.Substring(index, fullPath.Length - index);
			return ret;
		}
		return string.Empty;
	}

	/// <summary>
	/// resourceからアセットに変換します
	/// </summary>
	/// <returns>The asset.</returns>
	/// <param name="resourcePath">Resource path.</param>
	public static string ResourceToAsset(string resourcePath) {
		return string.Format("Assets/Resources/{0}", resourcePath);
	}

	public static string ResourceToAsset(string resourcePath, string ext) {
		return string.Format("Assets/Resources/{0}.{1}", resourcePath, ext);
	}

	/// <summary>
	/// assetからresourceに変換します
	/// </summary>
	/// <returns>The to resource.</returns>
	/// <param name="assetPath">Asset path.</param>
	public static string AssetToResource(string assetPath) {
		return AssetToResource(assetPath, "Assets/Resources");
	}

	/// <summary>
	/// assetからresourceに変換します
	/// </summary>
	/// <returns>The to resource.</returns>
	/// <param name="assetPath">Asset path.</param>
	/// <param name="folderPath">Folder path.</param>
	public static string AssetToResource(string assetPath, string folderPath) {
		// The +1 skips the slash after the folder, and the extension is cut from the end.
		// "Assets/Resources/UI/icon.png" has length 28, index 17 and extension length 4, which
		// gives Substring(17, 7), that is "UI/icon".
		var tempIdx = folderPath.Length + 1;
		var tempExt = System.IO.Path.GetExtension (assetPath);
		var extLen = tempExt.Length;
		var ret = assetPath.Substring (tempIdx, assetPath.Length - tempIdx - extLen);
		return ret;
	}

	/// <summary>
	/// Splits every piece on slashes and newlines, drops empty parts, and rejoins the rest with
	/// "/". Bind("a/", "/b/c") gives "a/b/c". No pieces, or only separators, give an empty string.
	/// </summary>
	public static string Bind(params string[] paths) {
		var ret = string.Empty;
		List<string> temp = new List<string>();
		for (int i = 0; i < paths.Length; i++) {
			var path = paths[i];
			var array = path.Split(new char[]{'\n', '/'}, StringSplitOptions.RemoveEmptyEntries);
			temp.AddRange(array);
		}
		if (temp.Count > 0) {
			StringBuilder builder = new StringBuilder();
			for (int i = 0; i < temp.Count - 1; i++) {
				builder.AppendFormat("{0}/", temp[i]);
			}
			builder.Append(temp[temp.Count - 1]);
			ret = builder.ToString();
		}
		return ret;
	}
}
