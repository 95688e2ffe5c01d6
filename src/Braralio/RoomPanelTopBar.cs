/*
 * Updates the room top bar every frame, but of its bound widgets it writes only the hunger gauge
 * and the hunger percentage for the room's current cat. Hunger is treated as a 0..100 value, so a
 * hunger of 45 fills the gauge to 0.45.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

namespace Braralio
{
	[Serializable]
	public class RoomPanelTopBar : PanelBase
	{
		[Widget("tpnl_roominfo/pnl_room_number/txt_roomnumber")] public Text roomNoText;
		[Widget("tpnl_roominfo/pnl_catname/txt_catname")] public Text catNameText;
		[Widget("pnl_currency/pnl_gem/Text")] public Text gemText;
		[Widget("pnl_currency/pnl_gold/Text")] public Text goldText;
		[Widget("pnl_currency/pnl_heart/Text")] public Text heartText;
		[Widget("tpnl_progress/pnl_hunger/gage_hunger/Background/Fill")] public Image hungryGage;
		[Widget("tpnl_progress/pnl_hunger/gage_hunger/pnl_ratio/txt_ratio")] public Text hungryText;
		[Widget("tpnl_progress/pnl_catlevel/gage_level/Background/Fill")] public Image expGage;
		[Widget("tpnl_progress/pnl_catlevel/pnl_text/Text/txt_level")] public Text lvText;
		[Widget("tpnl_progress/pnl_catlevel/gage_level/pnl_ratio/txt_ratio")] public Text expText;

		protected override void OnUpdate()
		{
			var curCatInfo = Global.view.room.curCat;
			// Image clamps fillAmount to 0..1, so hunger values outside 0..100 show as an empty or
			// full gauge.
			hungryGage.fillAmount = curCatInfo.hunger / 100f;
			hungryText.text = Global.ViewUtil.GetPercentText(curCatInfo.hunger);
		}

	}
}
