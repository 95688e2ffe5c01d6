// Stand-in for Unity's PlayerPrefs: string preferences kept as JSON in PlayerPrefs.json under
// Application.persistentDataPath, written by Save.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	/// <summary>
	/// Only string preferences exist here; Unity's PlayerPrefs also holds ints and floats.
	/// </summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> s_values;

		static string filePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, string> values
		{
			get
			{
				if (s_values == null)
				{
					s_values = File.Exists(filePath)
						? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(filePath))
						: new Dictionary<string, string>();
				}
				return s_values;
			}
		}

		internal static void Unload()
		{
			s_values = null;
		}

		public static string GetString(string key, string defaultValue)
		{
			return values.TryGetValue(key, out var value) ? value : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			values[key] = value;
		}

		public static void Save()
		{
			File.WriteAllText(filePath, JsonConvert.SerializeObject(values, Formatting.Indented));
		}
	}
}
