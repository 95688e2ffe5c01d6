/*
 * Binds the sound-effect and music toggles to the saved config: each change stores its flag and
 * saves the config. The music toggle switches music on the loader before saving. Refresh pushes
 * the saved flags back into the two toggles.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Braralio
{
	[Serializable]
	public class RoomPanelManageSound : PanelBase
	{
		[SerializeField, Widget("pnl_soundsetting/SFX_Toggle")] public Toggle sfxToggle;
		[SerializeField, Widget("pnl_soundsetting/BGM_Toggle")] public Toggle bgmToggle;

		protected override void OnStart()
		{
			sfxToggle.onValueChanged.AddListener((isOn) => {
					var config = Global.config;
					config.useSfx = isOn;
					config.Save();
				});

			bgmToggle.onValueChanged.AddListener((isOn) => {
					Loader.inst.UseBgm(isOn);

					var config = Global.config;
					config.useBgm = isOn;
					config.Save();
				});
		}

		public void Refresh()
		{
			sfxToggle.isOn = Global.config.useSfx;
			bgmToggle.isOn = Global.config.useBgm;
		}

	}
}
