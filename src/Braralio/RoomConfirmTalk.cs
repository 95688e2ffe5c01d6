/*
 * Runs a talk event with the current room cat as paged dialogue. RoomConfirmTalk loads the event
 * by id, fills one RoomConfirmTalkSlot per choice, and shows one script page per click. Each
 * slot's button reports its index back through the room overlay's confirmTalk. After the last page
 * the event is played with the chosen index, a heart reward popup for that choice is shown, and
 * the panel closes. Because isClickForEnd is false, clicks never close it directly.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Global;


namespace Braralio{
    [Serializable]
    public class RoomConfirmTalkSlot : PanelBase
    {
        [SerializeField][Widget   ] public Button selectBtn;
        [SerializeField][Widget("txt_selection") ] public Text selectionText;
        /// <summary>
        /// Index into the event's choices, set by RoomConfirmTalk.OnOpen; it is sent back on click.
        /// </summary>
        int m_index;
        public void SetIndex(int index)
        {
            m_index = index;
        }

        protected override void OnStart()
        {
            selectBtn.onClick.AddListener(()=>
            {
                // The selection is routed through the overlay's confirmTalk, so it reaches
                // whichever panel is registered there, not necessarily the one that filled this
                // slot.
                Global.view.room.overlay.confirmTalk.OnSelection(m_index);
            });
        }
    }

    [Serializable]
    public class RoomConfirmTalk : RoomConfirmBase<int>
    {
        [SerializeField][Widget("pnl_for_talk/slot_potrait/img_face")    ] Image catPotraitImage;
        [SerializeField][Widget("pnl_for_talk/slot_potrait/img_nametag/txt_name")    ] Text catNameText;
        [SerializeField][Widget("pnl_for_talk/txt_speak")    ] Text catScriptText;
        [SerializeField][Widget("pnl_for_talk/pnl_selection")    ] GameObject selectionObj;
        /// <summary>
        /// Bound as an array of slots under pnl_selection and resized in OnOpen to match the
        /// event's choice count.
        /// </summary>
        [SerializeField][Widget("pnl_for_talk/pnl_selection")    ] RoomConfirmTalkSlot[] selectionSlotz = new RoomConfirmTalkSlot[0];
        /// <summary>
        /// m_pageIndex counts pages shown, plus one once a choice is picked; m_selectionIndex is
        /// the picked choice and stays 0 when none is picked.
        /// </summary>
        EventData m_eventData;
        int m_pageIndex;
        int m_selectionIndex;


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
            // All progress is reset here because the same panel instance is reused for each event.
            m_pageIndex = 0;
            m_selectionIndex = 0;
            selectionObj.SetActive(false);
            Util.ResizeArrayPanel(ref selectionSlotz, m_eventData.choisez.Length);
            for (var i = 0; i < m_eventData.choisez.Length; i++)
            {
                var data = m_eventData.choisez[i];
                var slot = selectionSlotz[i];
                slot.selectionText.LoadText(data.title);
                slot.SetIndex(i);
            }
            // Shows the first page at once, without waiting for a click.
            RefreshPage();
        }

        /// <summary>
        /// Shows the picked choice's page and hides the list. The page counter moves past the
        /// script length, so the next click reaches the finishing branch in RefreshPage.
        /// </summary>
        public void OnSelection(int index)
        {
            var choise = m_eventData.choisez[index];
            catScriptText.LoadText(choise.page);
            selectionObj.SetActive(false);
            m_selectionIndex = index;
            m_pageIndex++;
        }

        void RefreshPage()
        {
            catNameText.SetLocaleText(Global.view.room.curCat.GetCatName());

            // With zero or one choice, no list is offered. With 3 pages, opening shows page 0 and
            // two clicks show pages 1 and 2. The third click plays the event with selection 0 and
            // closes.
            if (m_eventData.choisez.Length <= 1)
            {
                if (m_pageIndex < m_eventData.scriptz.Length)
                {
                    var script = m_eventData.scriptz[m_pageIndex];
                    if (script.portrait.IsExist())
                    {
                        catPotraitImage.gameObject.SetActive(true);
                        catPotraitImage.sprite = Loader.inst.GetSprite(script.portrait);
                    }
                    else
                    {
                        catPotraitImage.gameObject.SetActive(false);
                    }
                    catScriptText.LoadText(script.page);
                    m_pageIndex++;
                }
                else if (m_pageIndex == m_eventData.scriptz.Length)
                {
                    // The event is played first, then a heart reward popup follows if the chosen
                    // choice is found; when the lookup yields null, only the popup is skipped.
                    Global.model.PlayEvent(Global.view.room.curCat.id, m_selectionIndex);

                    var eventChoise = m_eventData.choisez.GetSafe(m_selectionIndex);
                    if (eventChoise != null)
                    {
                        var heartReward = eventChoise.reward;
                        Global.view.room.overlay.confirmReward.DoConfirm(new RewardInfo(gem: 0, gold:0, heart: heartReward, itemId: string.Empty, preserveKey: LocalePreserveKey.NONE));
                    }
                    Close();

                }
            }
            else
            {
                // With several choices and 3 pages, opening shows page 0, and clicks show page 1
                // and then page 2 with the list. Further clicks do nothing until OnSelection runs.
                // The click after that plays the event and closes.
                if (m_pageIndex < m_eventData.scriptz.Length)
                {
                    var script = m_eventData.scriptz[m_pageIndex];
                    if (script.portrait.IsExist())
                    {
                        catPotraitImage.gameObject.SetActive(true);
                        catPotraitImage.sprite = Loader.inst.GetSprite(script.portrait);
                    }
                    else
                    {
                        catPotraitImage.gameObject.SetActive(false);
                    }

                    // The choice list appears together with the last script page.
                    if (m_pageIndex == m_eventData.scriptz.Length - 1)
                    {
                        selectionObj.SetActive(true);
                    }
                    catScriptText.LoadText(script.page);
                    m_pageIndex++;
                }
                else if (m_pageIndex == m_eventData.scriptz.Length)
                {
                    //do nothing
                }
                else if (m_pageIndex == m_eventData.scriptz.Length + 1)
                {
                    Global.model.PlayEvent(Global.view.room.curCat.id, m_selectionIndex);

                    var eventChoise = m_eventData.choisez.GetSafe(m_selectionIndex);
                    if (eventChoise != null)
                    {
                        var heartReward = eventChoise.reward;
                        Global.view.room.overlay.confirmReward.DoConfirm(new RewardInfo(gem: 0, gold: 0, heart: heartReward, itemId: string.Empty, preserveKey: LocalePreserveKey.NONE));
                    }
                    Close();
                }
            }
        }
        /// <summary>
        /// Each confirm click advances the dialogue instead of closing.
        /// </summary>
        protected override void OnClick()
        {
            RefreshPage();
        }


    }
}
