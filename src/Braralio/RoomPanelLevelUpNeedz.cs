/*
 * Shows one level-up requirement as a current/needed pair. With a positive need, the current value
 * is clamped to 0..need and coloured by whether it equals the need; for example, 150 of 100 shows
 * 100 in the met colour. With a need of zero or less, both texts show the localised empty string.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Braralio
{
	[Serializable]
	public class RoomPanelLevelUpNeedz : PanelBase
	{
		[SerializeField, Widget("txt_current")] public Text curText;
		[SerializeField, Widget("txt_need")] public Text needText;

		public void SetValue(int cur, int need)
		{
			if(need > 0)
			{
				cur = Mathf.Clamp(cur, 0, need);

			    var usableColor = Global.ViewUtil.GetUsableColor(cur == need);

				curText.text = cur.ToString();
				curText.color = usableColor;
				needText.text = need.ToString();
			}else
			{
				var locale = Global.ViewUtil.GetLocaleText(LocalePreserveKey.EMPTY_STRING.ToKey());
				curText.text = locale;
				needText.text = locale;
			}
		}
	}
}
