/*
 * Player settings (locale, tutorial skip, music and sound toggles) kept as JSON in PlayerPrefs
 * under the "Config" key. Util.Load reads the stored settings once and caches them in a static
 * field. On first run it builds defaults with a locale chosen from the system language and stores
 * them. Util.Save both replaces the cache and writes through, so later Load calls return the saved
 * instance.
 */
using UnityEngine;

namespace Braralio
{
    public class ConfigInfo
    {
        public LocaleType localeType;

        public bool skipTutorial;

        public bool useBgm = true;

        public bool useSfx = true;

        public void Save()
        {
            Util.Save(this);
        }

        // For Saver.

        public static class Util
        {
            private static ConfigInfo g_config = null;

            /// <summary>
            /// Returns the cached instance after the first call; the default branch fills the cache
            /// through Save.
            /// </summary>
            public static ConfigInfo Load()
            {
                if (g_config == null)
                {
                    var data = PlayerPrefs.GetString("Config", string.Empty);
                    if (data.IsExist())
                    {
                        g_config = JsonUtility.FromJson<ConfigInfo>(data);
                    }
                    else
                    {
                        var newData = new ConfigInfo();
                        // Korean and Japanese map to their own locales; any other system language
                        // falls back to English.
                        switch(Application.systemLanguage)
                        {
                            case SystemLanguage.Korean:
                                newData.localeType = LocaleType.Korean;
                                break;
                            case SystemLanguage.Japanese:
                                newData.localeType = LocaleType.Japanese;
                                break;
                            default:
                                newData.localeType = LocaleType.English;
                                break;
                        }
                        Save(newData);
                    }
                }
                return g_config;
            }

            public static void Save(ConfigInfo config)
            {
                g_config = config;

                var json = JsonUtility.ToJson(config);

                PlayerPrefs.SetString("Config", json);
                // Flushes to storage right away instead of waiting for the application to quit.
                PlayerPrefs.Save();
            }
        }
    }
}
