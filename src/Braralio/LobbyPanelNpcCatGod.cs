/*
 * Cat god talk panel. Besides the shared speech, it shows a countdown until the cat god leaves and
 * a mileage progress bar for the current mileage level. Its reward button claims mileage when the
 * account allows it. Refresh hides the mileage panel when no data exists for that level.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Braralio
{
    [Serializable]
    public class LobbyPanelNpcCatGod : LobbyPanelNpcBase
    {

        #region UiWidget
        [SerializeField, Widget("pnl_milage/fill_area/fill")]
        private Image progressImage;
        [SerializeField, Widget("pnl_milage/fill_area/fill/Text")]
        private Text progressText;
        [SerializeField, Widget("pnl_milage/btn_reward")]
        private Button rewardBtn;
        [SerializeField, Widget("pnl_milage")]
        private GameObject mileageObj;
        [SerializeField, Widget("pnl_talk/txt_RemainTime")]
        private Text refreshSecText;
        #endregion

        protected override NpcType npcType { get { return NpcType.CatGod; } }

        protected override int speakSeed { get { return Global.account.lobby.catGodSpeak.seed; } }

        protected override void OnStart()
        {
            base.OnStart();
            // The claim is checked again on each press, because the button itself is never
            // disabled.
            rewardBtn.onClick.AddListener(() =>
            {
                var account = Global.account;
                if (account.IsEnableFinishMileage())
                    Global.model.FinishMileage();
                else
                    Global.view.lobby.confirmSystemMsg.DoConfirm(LocalePreserveKey.LACK_MILEAGE);
            });
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();

            var account = Global.account;
            var curSec = Global.model.GetCurSec();

            // Same countdown as the newsboy's: last appearance second plus disappearMin times 60,
            // minus the current second.
            var secDiff = (account.lobby.catGodLastSec + (Global.data.commonTable.catGod.disappearMin * 60)) - curSec;
            TimeSpan span = new TimeSpan(0, 0, secDiff);
            string timeLeft = Global.ViewUtil.GetTimeText(span.Minutes, span.Seconds);
            refreshSecText.text = timeLeft;
        }

        public override void Refresh()
        {
            var account = Global.account;
            var data = Global.data.mileagez.GetSafe(account.lobby.curMileageLv);

            if (data != null)
            {
                mileageObj.SetActive(true);
                var cur = account.lobby.elapsedMileage;
                var max = data.mileage;
                // Clamp keeps the bar between 0 and 1 while the text shows the raw values; e.g.
                // 150 of 100 fills the bar and reads 150 / 100.
                progressImage.fillAmount = Mathf.Clamp01((float)cur / (float)max);
                progressText.text = string.Format("{0} / {1}", cur, max);
            }
            else
                mileageObj.SetActive(false);
        }
    }
}
