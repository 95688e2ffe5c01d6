/*
 * Localized text rows keyed by id, with Korean, Japanese and English strings, plus an extension
 * that builds reserved keys from enum names.
 */
using System;
using UnityEngine;

namespace Braralio {
  [Serializable]
  public class LocaleData : IDataForFind<string> {
    public string id;
    public string korean;
    public string japanese;
    public string english;

		public LocaleData()
		{
		}
		
		public LocaleData(string korean, string japanese, string english)
		{
			this.korean = korean;
			this.japanese = japanese;
			this.english = english;
		}

    public string key { get { return id; } }

    /// <summary>
    /// Any LocaleType other than the three handled throws a plain Exception instead of returning
    /// null.
    /// </summary>
    public string GetVal(LocaleType localeType) {
      switch(localeType) {
        case LocaleType.Korean:
          return korean;
        case LocaleType.Japanese:
          return japanese;
        case LocaleType.English:
          return english;
        default:
          throw new Exception();
      }
    }
	}

  public static class LocalePreserveKeyExtension {
    public static string ToKey(this LocalePreserveKey e) {
      // Prefixes the enum member name, so a member named X becomes "RESERVE/X".
      return "RESERVE/" + e.ToString();
    }
  }
}
