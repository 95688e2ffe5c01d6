/*
 * Wires three language buttons. Each one sets the config's locale type to its own language, saves
 * the config and then asks the message hub to refresh the room. Because the save comes before the
 * refresh in all three handlers, the new locale is stored before the room redraws.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Braralio
{
	[Serializable]
	public class RoomPanelManageLanuage : PanelBase
	{
		[SerializeField, Widget("pnl_language/Button")] public Button koreanButton;
		[SerializeField, Widget("pnl_language/Button (1)")] public Button enlgishButton;
		[SerializeField, Widget("pnl_language/Button (2)")] public Button japaneseButton;

		protected override void OnStart()
		{
			koreanButton.onClick.AddListener(() => {

					var config = Global.config;
					config.localeType = LocaleType.Korean;
					config.Save();
					Global.message.RefreshRoom();
				});

			japaneseButton.onClick.AddListener(() => {

					var config = Global.config;
					config.localeType = LocaleType.Japanese;
					config.Save();
					Global.message.RefreshRoom();
				});

			enlgishButton.onClick.AddListener(() => {

					var config = Global.config;
					config.localeType = LocaleType.English;
					config.Save();
					Global.message.RefreshRoom();
				});
		}
	}
}
