/*
 * Hooks the name input so that submitted text changes the player name through the model and then
 * closes this panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Braralio
{
	[Serializable]
	public class RoomPanelManageNaming : PanelBase
	{
		[SerializeField, Widget("pnl_naming/InputField")] public PanelInputName inputName = new PanelInputName();

		protected override void OnStart()
		{
			inputName.SetReturnFunc((text) => {

					Global.model.ChangePlayerName(text);
					Close();
	
				});
			
		}

	}
}
