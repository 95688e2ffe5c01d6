// Stand-in for Unity's JsonUtility, handing on to Newtonsoft.Json with Unity's rules: public fields and
// [SerializeField] non-public fields only (no properties, so setters do not run), [NonSerialized] skipped,
// non-public parameterless constructors allowed, arrays and lists replaced rather than appended, enums as numbers.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public static class JsonUtility
	{
		sealed class FieldsOnly : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				var members = new List<MemberInfo>();
				for (var t = objectType; t != null && t != typeof(object); t = t.BaseType)
				{
					var own = new List<MemberInfo>();
					foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (!field.IsNotSerialized && (field.IsPublic || field.IsDefined(typeof(SerializeField), false)))
							own.Add(field);
					}
					members.InsertRange(0, own);
				}
				return members;
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				var property = base.CreateProperty(member, memberSerialization);
				property.Readable = true;
				property.Writable = true;
				return property;
			}
		}

		static readonly JsonSerializerSettings s_settings = new JsonSerializerSettings
		{
			ContractResolver = new FieldsOnly(),
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
		};

		/// <summary>Empty or missing text gives the type's default, as no object can be read from it.</summary>
		public static T FromJson<T>(string json)
		{
			if (string.IsNullOrEmpty(json))
				return default(T);
			return JsonConvert.DeserializeObject<T>(json, s_settings);
		}

		public static string ToJson(object obj)
		{
			return ToJson(obj, false);
		}

		public static string ToJson(object obj, bool prettyPrint)
		{
			return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, s_settings);
		}
	}
}
