using System;
using System.Globalization;
using UnityEngine;
using Braralio;

namespace Global
{
    /// <summary>
    /// Formatting, locale text and asset names shared by the views. Not static, so Braralio.Global.ViewUtil can
    /// derive from it and both names reach the same methods.
    /// </summary>
    public class ViewUtil
    {
        public static string GetCurrencyText(int value)
        {
            return value.ToString("#,0", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 150 seconds given as 2 and 30 reads "02:30".
        /// </summary>
        public static string GetTimeText(int min, int sec)
        {
            return string.Format("{0:00}:{1:00}", min, sec);
        }

        public static string GetTimeText(int hour, int min, int sec)
        {
            return string.Format("{0:00}:{1:00}:{2:00}", hour, min, sec);
        }

        /// <summary>
        /// The cat's refName and the tag in lower case, e.g. "cheese_face".
        /// </summary>
        public static string GetSpriteName(CatData data, CatSpriteTag tag)
        {
            return data.refName + "_" + tag.ToString().ToLowerInvariant();
        }

        /// <summary>
        /// The text for the current locale; a key with no row is shown as it is.
        /// </summary>
        public static string GetLocaleText(string key)
        {
            var locale = Braralio.Global.data.localez.First(key);
            if (locale == null)
            {
                return key;
            }
            return locale.GetVal(Braralio.Global.config.localeType);
        }

        public static LocalePreserveKey GetItemTypeString(ItemData data)
        {
            return GetItemTypeString(data.type, data.equipType);
        }

        /// <summary>
        /// Furniture is named by its slot (FURNITURE_*), everything else by its type (ITEM_*); None is ITEM_ALL.
        /// </summary>
        public static LocalePreserveKey GetItemTypeString(ItemType type, ItemEquipType equipType)
        {
            if (equipType != ItemEquipType.None)
            {
                return (LocalePreserveKey)Enum.Parse(typeof(LocalePreserveKey), "FURNITURE_" + equipType.ToString().ToUpperInvariant());
            }
            switch (type)
            {
                case ItemType.Consumable:
                    return LocalePreserveKey.ITEM_CONSUMABLE;
                case ItemType.Food:
                    return LocalePreserveKey.ITEM_FOOD;
                case ItemType.Miscellaneous:
                    return LocalePreserveKey.ITEM_MISCELLANEOUS;
                default:
                    return LocalePreserveKey.ITEM_ALL;
            }
        }

        public static Color GetUsableColor(bool isUsable)
        {
            return isUsable ? Color.white : Color.gray;
        }

        /// <summary>
        /// A 0..1 rate as a whole percent: 0.75 reads "75%".
        /// </summary>
        public static string GetRateText(float rate)
        {
            return GetPercentText(rate * 100f);
        }

        /// <summary>
        /// A 0..100 value as a whole percent: 40.6 reads "40%".
        /// </summary>
        public static string GetPercentText(float percent)
        {
            return Mathf.FloorToInt(percent) + "%";
        }

        /// <summary>
        /// The prefab in Prefabs/def that fills an empty slot, e.g. "def_wallpaper".
        /// </summary>
        public static string GetDefaultEquip(ItemEquipType equipType)
        {
            return "def_" + equipType.ToString().ToLowerInvariant();
        }
    }

    /// <summary>
    /// Only named by using aliases.
    /// </summary>
    public class StringPref
    {
    }
}
