/*
 * Popup for unlocking a cat room. SetCatInfo shows the gem and gold cost of the cat's next level
 * and enables the button only if the account can level the cat up. Pressing the button levels up
 * the stored cat and calls the lobby's ReturnPanel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Braralio
{
    [Serializable]
    public class LobbyPanelUnlockCat : PanelBase
    {
        #region UiWidhet
        [SerializeField, Widget("Popup_Bg/pnl_currency/pnl_gem/Text")]
        private Text gemText;
        [SerializeField, Widget("Popup_Bg/pnl_currency/pnl_gold/Text")]
        private Text goldText;
        [SerializeField, Widget("Popup_Bg/Button_Unlock")]
        private Button unlockButton;
        #endregion

        /// <summary>
        /// Cat id saved by SetCatInfo and read by the unlock button, so SetCatInfo must run before
        /// any press.
        /// </summary>
        string m_id = string.Empty;

        protected override void OnStart()
        {
            this.Close();
            unlockButton.onClick.AddListener(OnUnlockRoom);
        }

        public void SetCatInfo(CatInfo catInfo)
        {
            var account = Global.account;
            var id = catInfo.data.id;
            var data = catInfo.GetNextLevelUpData();

            gemText.text = Global.ViewUtil.GetCurrencyText(data.needCurrency.gem);
            goldText.text = Global.ViewUtil.GetCurrencyText(data.needCurrency.gold);
            unlockButton.interactable = account.IsEnableLevelUp(id);
            m_id = catInfo.data.id;
        }

        void OnUnlockRoom()
        {
            Global.model.LevelUp(m_id);
            Global.view.lobby.ReturnPanel();
        }
    }
}
