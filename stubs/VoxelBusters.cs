// Stand-in for the VoxelBusters native-plugin package. CloudServices is a small working key-value store kept as
// JSON in CloudServices.json under Application.persistentDataPath (no real cloud); GameServices.LocalUser is the
// same local sign-in as Social.localUser. NPDisabledFeatureDemo, AddressBookContact and GUIScrollView are the plain
// types the plug-in's demo files name.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace VoxelBusters.NativePlugins
{
	public delegate void SignOutCompletion(bool success, string error);

	public static class NPBinding
	{
		public static CloudServices CloudServices { get; private set; } = new CloudServices();
		public static GameServices GameServices { get; private set; } = new GameServices();

		internal static void Reset()
		{
			CloudServices = new CloudServices();
			GameServices = new GameServices();
		}
	}

	public class CloudServices
	{
		Dictionary<string, string> m_values;

		static string filePath { get { return Path.Combine(UnityEngine.Application.persistentDataPath, "CloudServices.json"); } }

		Dictionary<string, string> values
		{
			get
			{
				if (m_values == null)
					Initialise();
				return m_values;
			}
		}

		public void Initialise()
		{
			m_values = File.Exists(filePath)
				? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(filePath))
				: new Dictionary<string, string>();
		}

		public string GetString(string key)
		{
			return values.TryGetValue(key, out var value) ? value : null;
		}

		public void SetString(string key, string value)
		{
			values[key] = value;
			File.WriteAllText(filePath, JsonConvert.SerializeObject(values, Formatting.Indented));
		}

		public void RemoveKey(string key)
		{
			if (values.Remove(key))
				File.WriteAllText(filePath, JsonConvert.SerializeObject(values, Formatting.Indented));
		}
	}

	public class GameServices
	{
		public LocalUser LocalUser { get; } = new LocalUser();
	}

	public class LocalUser
	{
		public string Name { get { return UnityEngine.Social.localUser.userName; } }

		public void SignOut(SignOutCompletion onCompletion)
		{
			UnityEngine.Social.s_user.authenticated = false;
			onCompletion(true, null);
		}
	}

	public class AddressBookContact { }
}

namespace VoxelBusters.NativePlugins.Demo
{
	public class NPDisabledFeatureDemo : UnityEngine.MonoBehaviour { }
}

namespace VoxelBusters.Utility
{
	public class GUIScrollView { }
}

namespace UnityEngine.Serialization
{
	[System.AttributeUsage(System.AttributeTargets.Field)]
	public sealed class FormerlySerializedAsAttribute : System.Attribute
	{
		/// <summary>
		/// The old name is dropped here; Unity's attribute keeps it as oldName, which its
		/// serializer uses to read data saved under that name.
		/// </summary>
		public FormerlySerializedAsAttribute(string oldName) { }
	}
}
