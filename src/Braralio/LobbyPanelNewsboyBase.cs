/*
 * Shared behaviour for the three newsboy NPC panels. Each update shows the time left before the
 * newsboy leaves. The ad button shows an ad and then turns off every NPC toggle. Subclasses only
 * supply the NpcType.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Braralio
{
    [Serializable]
    public abstract class LobbyPanelNewsboyBase : LobbyPanelNpcBase
    {
        #region UiWidget
        [SerializeField, Widget("btn_ad")]
        private Button okBtn;
        [SerializeField, Widget("pnl_talk/txt_RemainTime")]
        private Text refreshSecText;
        #endregion

        /// <summary>
        /// All newsboy variants read this one seed from the account's lobby state.
        /// </summary>
        protected override int speakSeed { get { return Global.account.lobby.newsboySpeak.seed; } }

        protected override void OnUpdate()
        {
            base.OnUpdate();

            var account = Global.account;
            var curSec = Global.model.GetCurSec();

            // Remaining seconds equal the last appearance second plus disappearMin times 60, minus
            // the current second; e.g. last 1000, 5 minutes and now 1100 give 200, which is 3
            // minutes 20 seconds.
            var secDiff = (account.lobby.newsboyLastSec + (Global.data.commonTable.newsboy.disappearMin * 60)) - curSec;
            TimeSpan span = new TimeSpan(0, 0, secDiff);
            string timeLeft = Global.ViewUtil.GetTimeText(span.Minutes, span.Seconds);
            refreshSecText.text = timeLeft;
        }

        protected override void OnStart()
        {
            base.OnStart();
            okBtn.onClick.AddListener(() =>
            {
                Global.model.ShowAds();
                Global.view.lobby.npc.npcToggleGroup.SetAllTogglesOff();
            });
        }
    }
}
