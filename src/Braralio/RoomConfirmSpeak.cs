/*
 * Shows a line spoken by a cat. ConfirmSpeakInfo pairs the cat with its message, and OnOpen puts
 * the cat's face sprite, its name and the message into the panel. Clicking only closes the panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Global;


namespace Braralio{
    public class ConfirmSpeakInfo
    {
        public CatInfo catInfo;
        public string speakText;

        public ConfirmSpeakInfo(CatInfo catInfo, string message)
        {
            this.catInfo = catInfo;
            speakText = message;
        }
    }
    [Serializable]
    public class RoomConfirmSpeak : RoomConfirmBase<ConfirmSpeakInfo>
    {
        [SerializeField][Widget("pnl_for_furniture_feedback/slot_potrait/img_face")    ] Image portraitImage;
        [SerializeField][Widget("pnl_for_furniture_feedback/slot_potrait/img_nametag/txt_name")    ] Text nameText;
        [SerializeField][Widget("pnl_for_furniture_feedback/txt_speak")    ] Text speakText;


        protected override void OnOpen()
        {
            
            var speakInfo = arg;

            // The portrait comes from the cat's data with the Face tag, the same lookup the food
            // and rename panels use.
            var iconName = ViewUtil.GetSpriteName(speakInfo.catInfo.data, CatSpriteTag.Face);
            portraitImage.sprite = Loader.inst.GetSprite(iconName);
            nameText.SetLocaleText(speakInfo.catInfo.GetCatName());
            speakText.LoadText(speakInfo.speakText);
        }
        protected override void OnClick()
        {
        }
    }
}
