// Stand-in for Unity's Resources folder: assets are read from the Resources folder beside the program (or the one
// the host names). Text files (.json, .txt, .xml) load as TextAsset, and blank placeholder files as a named Sprite
// (.png), Font (.ttf) or prefab (.prefab: a GameObject with a RectTransform, one child per line of the file).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.Hosting;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();

		internal static void ClearCache()
		{
			s_cache.Clear();
		}

		public static T Load<T>(string path) where T : Object
		{
			foreach (var extension in Extensions(typeof(T)))
			{
				var file = Path.Combine(Engine.resourcesRoot, path + extension);
				if (File.Exists(file))
					return (T)LoadFile(file);
			}
			return null;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			var folder = Path.Combine(Engine.resourcesRoot, path);
			if (!Directory.Exists(folder))
				return new T[0];
			var extensions = Extensions(typeof(T));
			return Directory.GetFiles(folder, "*", SearchOption.AllDirectories)
				.Where(f => extensions.Contains(Path.GetExtension(f).ToLowerInvariant()))
				.OrderBy(f => f, StringComparer.Ordinal)
				.Select(f => (T)LoadFile(f))
				.ToArray();
		}

		static string[] Extensions(Type type)
		{
			if (type == typeof(TextAsset)) return new[] { ".json", ".txt", ".xml" };
			if (type == typeof(Sprite)) return new[] { ".png" };
			if (type == typeof(Font)) return new[] { ".ttf" };
			if (type == typeof(GameObject)) return new[] { ".prefab" };
			return new string[0];
		}

		static Object LoadFile(string file)
		{
			if (s_cache.TryGetValue(file, out var cached))
				return cached;
			var name = Path.GetFileNameWithoutExtension(file);
			Object asset;
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".png": asset = new Sprite(); break;
				case ".ttf": asset = new Font(); break;
				case ".prefab": asset = LoadPrefab(name, File.ReadAllLines(file)); break;
				default: asset = new TextAsset { text = File.ReadAllText(file) }; break;
			}
			asset.name = name;
			s_cache[file] = asset;
			return asset;
		}

		static GameObject LoadPrefab(string name, string[] childNames)
		{
			var prefab = new GameObject(name, true);
			prefab.ReplaceTransform();
			foreach (var childName in childNames.Select(l => l.Trim()).Where(l => l.Length > 0))
			{
				var child = new GameObject(childName, true);
				child.ReplaceTransform();
				child.transform.SetParent(prefab.transform, false);
			}
			return prefab;
		}
	}
}
