using System.Linq;
using UnityEngine.UI;

namespace Braralio
{
    /// <summary>
    /// Shows texts and sprites for the current locale. Every text takes its locale's font.
    /// </summary>
    public static class LocaleExtension
    {
        public static void LoadText(this Text text, string key)
        {
            text.SetLocaleText(Global.ViewUtil.GetLocaleText(key));
        }

        /// <summary>
        /// The key's text as a format; a string argument that is itself a locale key shows as its text.
        /// </summary>
        public static void LoadText(this Text text, LocalePreserveKey key, params object[] args)
        {
            var values = args.Select(p => p is string ? Global.ViewUtil.GetLocaleText((string)p) : p).ToArray();
            text.SetLocaleText(string.Format(Global.ViewUtil.GetLocaleText(key.ToKey()), values));
        }

        /// <summary>
        /// Text shown as it is (such as a name the player gave), in the locale's font.
        /// </summary>
        public static void SetLocaleText(this Text text, string value)
        {
            text.text = value;
            text.font = Loader.inst.GetFont(Global.config.localeType.ToString());
        }

        public static void LoadSprite(this Image image, string spriteName)
        {
            image.sprite = Loader.inst.GetSprite(spriteName);
        }

        /// <summary>
        /// The key's locale text names the sprite for the current locale.
        /// </summary>
        public static void LoadImage(this Image image, string key)
        {
            image.LoadSprite(Global.ViewUtil.GetLocaleText(key));
        }
    }
}
