/*
 * Base for each lobby NPC talk panel. Subclasses give an NpcType and a seed, and Click uses them
 * to pick a line and a portrait from the speech data. Refresh is an empty hook for subclasses.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Braralio
{
    [Serializable]
    public abstract class LobbyPanelNpcBase : PanelBase
    {
        #region UiWidget
        [SerializeField, Widget("pnl_talk/slot_potrait/img_face")]
        private Image portraitImage;
        [SerializeField, Widget("pnl_talk/txt_speak")]
        private Text scriptText;
        #endregion

        protected abstract NpcType npcType { get; }

        protected abstract int speakSeed { get; }

        /// <summary>
        /// 갱신이벤트가 발생할때마다 호출.
        /// </summary>
        public virtual void Refresh()
        {

        }
        /// <summary>
        /// NPC를 클릭했을때 호출
        /// </summary>
        public virtual void Click()
        {
            var account = Global.account;
            // A condition wins only if this NPC has lines for it and it holds on the account. The
            // first winner in this order is used, so sickness beats hunger and hunger beats
            // events. If none wins, lines marked None are used.
            var checkType = SpeakCheckType.None;
            var npcDataz = Global.data.npcSpeakz.Where(p => p.npcType == npcType);
            // Only active cats count for the sick, hungry and event checks.
            if (npcDataz.Any(p => p.checkType == SpeakCheckType.Sick) && account.house.braralio.Any(p => p.isActive && p.state.type == CatStateType.Sick))
                checkType = SpeakCheckType.Sick;
            else if (npcDataz.Any(p => p.checkType == SpeakCheckType.Hungry) && account.house.braralio.Any(p => p.isActive && p.hunger == 0))
                checkType = SpeakCheckType.Hungry;
            else if (npcDataz.Any(p => p.checkType == SpeakCheckType.Event) && account.house.braralio.Any(p => p.isActive && p.state.isEvent))
                checkType = SpeakCheckType.Event;
            else if (npcDataz.Any(p => p.checkType == SpeakCheckType.Achieve) && account.hall.achievez.Any(p => account.IsEnableFinishAchieve(p.id)))
                checkType = SpeakCheckType.Achieve;
            else if (npcDataz.Any(p => p.checkType == SpeakCheckType.Job) && account.office.jobz.Any(account.IsEnableFinishJob))
                checkType = SpeakCheckType.Job;
            else if (npcDataz.Any(p => p.checkType == SpeakCheckType.Mileage) && account.IsEnableFinishMileage())
                checkType = SpeakCheckType.Mileage;


            var dataz = npcDataz.Where(p => p.checkType == checkType).ToArray();

            // If no line has the chosen check type, the portrait and the text stay as they were.
            if (dataz.Length > 0)
            {
                // The seed picks the same line for as long as it stays unchanged; e.g. seed 7 with
                // 3 lines gives index 1.
                var index = speakSeed % dataz.Length;
                var data = dataz[index];
                portraitImage.LoadSprite(data.portrait);
                scriptText.LoadText(data.page);
            }
        }
    }
}
