/*
 * Peddler talk panel with a row of product slots. Turning a slot on shows that product in the
 * selection panel, unless it is sold out, and remembers the slot's index. The buy button buys the
 * remembered product when the account can pay, then clears the selection. Refresh redraws each
 * slot while the peddler is open, and each update shows the time until the peddler leaves.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


namespace Braralio
{
    [Serializable]
    public class LobbyPanelNpcPeddler : LobbyPanelNpcBase
    {
        #region UiWidget
        [SerializeField, Widget("menu_goods")]
        private ToggleGroup toggleGroup;
        [SerializeField, Widget("txt_RemainTime")]
        private Text refreshSecText;
        #endregion

        /// <summary>
        /// Index of the last slot turned on; ReIndex sets it to -1.
        /// </summary>
        private int m_index = 0;

        [SerializeField, Widget("pnl_ItemInfo")]
        private PanelProductSelection selection = new PanelProductSelection();
        /// <summary>
        /// Slot i is paired with peddlerProductz[i] in every lookup here, so the slot order must
        /// follow the product list.
        /// </summary>
        [SerializeField, Widget("menu_goods")]
        private PanelProductSlot[] slotz = new PanelProductSlot[0];

        protected override NpcType npcType { get { return NpcType.Peddler; } }

        protected override int speakSeed { get { return Global.account.lobby.peddlerSpeak.seed; } }

        public void ReIndex()
        {
            toggleGroup.SetAllTogglesOff();
            m_index = -1;
            selection.Close();
        }

        protected override void OnStart()
        {
            for (var i = 0; i < slotz.Length; i++)
            {
                // Copying i gives each listener its own index; otherwise all of them would share
                // the loop variable, which ends at slotz.Length.
                var index = i;
                var slot = slotz[index];

                slot.toggle.onValueChanged.AddListener((val) =>
                {
                    if (val)
                    {
                        var account = Global.account;
                        var info = account.lobby.peddlerProductz[index];
                        if (!info.isSoldOut)
                        {
                            selection.SetProduct(info);
                        }
                        // The index is stored even for a sold-out product, and in that case the
                        // selection panel is not updated.
                        m_index = index;
                    }
                });
            }
            selection.buyButton.onClick.AddListener(() =>
            {
                var account = Global.account;
                var info = account.lobby.peddlerProductz[m_index];

                if (account.IsEnableBuyProduct(info))
                {
                    Global.model.BuyAtPeddler(m_index);
                    selection.Close();
                }
                else
                    Global.view.lobby.confirmSystemMsg.DoConfirm(LocalePreserveKey.LACK_CURRENCY);
                // Runs after both outcomes, so every press clears the toggles, the index and the
                // selection panel.
                ReIndex();
            });
        }

        public override void Click()
        {
            base.Click();
            // Opening the peddler clears any earlier selection after the shared speech line is
            // chosen.
            ReIndex();
        }

        public override void Refresh()
        {
            var account = Global.account;
            if (account.lobby.isPedderOpened)
            {
                for (var i = 0; i < slotz.Length; i++)
                {
                    var slot = slotz[i];
                    var productInfo = account.lobby.peddlerProductz[i];
                    slot.Refresh(productInfo, account.IsEnableBuyProduct(productInfo), false);

                }
            }
        }

        protected override void OnUpdate()
        {
            var account = Global.account;
            var curSec = Global.model.GetCurSec();

            // Countdown until the peddler leaves, built like the cat god's from peddlerLastSec and
            // disappearMin.
            var secDiff = (account.lobby.peddlerLastSec + (Global.data.commonTable.peddler.disappearMin * 60)) - curSec;
            TimeSpan span = new TimeSpan(0, 0, secDiff);
            string timeLeft = Global.ViewUtil.GetTimeText(span.Minutes, span.Seconds);
            refreshSecText.text = timeLeft;
        }


    }
}
