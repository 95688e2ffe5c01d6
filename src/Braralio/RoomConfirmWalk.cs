/*
 * Plays a walk event as pages. OnOpen loads the event by id, sets its background and place name,
 * and shows the first script page; each click shows the next page. The click after the last page
 * plays the event with choice 0 and shows a heart reward from choice 0 if it exists. It then
 * closes the panel, which it must do itself since isClickForEnd is false.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Global;
using StringPref = Global.StringPref;

namespace Braralio{
    [Serializable]
    public class RoomConfirmWalk : RoomConfirmBase<int>
    {
        [SerializeField][Widget("pnl_for_walk/slot_bg/img_walkbg")    ] Image bgImage;
        [SerializeField][Widget("pnl_for_walk/img_placename/txt_placename") ] Text bgText;
        [SerializeField][Widget("pnl_for_walk/slot_bg/img_obj")    ] Image objImage;
        [SerializeField][Widget("pnl_for_walk/pnl_forComment/Text")    ] Text commentText;
        EventData m_eventData;
        int m_pageIndex;

        protected override bool isClickForEnd
        {
            get
            {
                return false;
            }
        }
        protected override void OnOpen()
        {
            var eventId = arg;
            var eventData = Global.data.eventz.First(eventId);
            m_eventData = eventData;
            m_pageIndex = 0;
            
            bgImage.LoadSprite(eventData.eventBg);
            // An event without a place name shows the text of the EMPTY_STRING key instead.
            bgText.LoadText(eventData.eventBgName.IsExist() ? eventData.eventBgName : LocalePreserveKey.EMPTY_STRING.ToKey());

            RefreshPage();
        }
        protected override void OnClick()
        {
            RefreshPage();
        }
        void RefreshPage()
        {
            // With 2 pages, opening shows page 0, one click shows page 1, and the next click
            // finishes the event.
            if (m_pageIndex < m_eventData.scriptz.Length)
            {
                var script = m_eventData.scriptz[m_pageIndex];
                // Each page's portrait is drawn as the object image over the walk background.
                objImage.LoadSprite(script.portrait);
                commentText.LoadText(script.page);

                m_pageIndex++;
            }
            else if (m_pageIndex == m_eventData.scriptz.Length)
            {
                Global.model.PlayEvent(Global.view.room.curCat.id, 0);

                var eventChoise = m_eventData.choisez.GetSafe(0);
                if (eventChoise != null)
                {
                    var heartReward = eventChoise.reward;
                    Global.view.room.overlay.confirmReward.DoConfirm(new RewardInfo(gem:0, gold:0, heart: heartReward, itemId:string.Empty, preserveKey:LocalePreserveKey.NONE ));
                }
                Close();
            }
        }
    }
}
