/*
 * Shows how the current room cat rates a food item. The panel shows the item and the cat's eating
 * sprite, the cat's portrait and name, a score gauge, and the cat's comment. These come from the
 * item's per-cat feedback. Clicking only closes the panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Global;


namespace Braralio{
    [Serializable]
    public class RoomConfirmFood: RoomConfirmBase<ItemData>
    {
        [SerializeField][Widget("pnl_foodfeedback/slot_potrait/img_face")    ] Image portraitImage;
        [SerializeField][Widget("pnl_food/main_food/img_food")    ] Image itemImage;
        [SerializeField][Widget("pnl_food/main_food/gage/fill")    ] Image gradeGuageImage;
        [SerializeField][Widget("pnl_food/main_food/gage/txt_score")    ] Text gradeText;
        [SerializeField][Widget("pnl_food/main_food/cat_eat")    ] Image catImage;
        [SerializeField][Widget("pnl_foodfeedback/slot_potrait/img_nametag/txt_name")    ] Text catNameText;
        [SerializeField][Widget("pnl_foodfeedback/txt_speak")    ] Text scriptText;



        protected override void OnOpen()
        {
            var itemData = arg;
            var catInfo = Global.view.room.curCat;

            // Feedback entries are looked up by the cat's index, not by its id.
            var fd = itemData.feedbackz.GetSafe(catInfo.index);

            {
                portraitImage.LoadSprite( ViewUtil.GetSpriteName(catInfo.data, CatSpriteTag.Face)  );
            }
            itemImage.LoadSprite(itemData.iconName);

            // Scores run on a 100 scale: the gauge fills score/100 and the text shows score/20
            // with one decimal, so a score of 80 gives a 0.8 fill and "4.0".
            gradeGuageImage.fillAmount = fd.score/100f;
            gradeText.text = string.Format("{0:F1}", fd.score / 20f);

            catImage.LoadSprite(catInfo.data.eatSpriteName);            
            catNameText.SetLocaleText(catInfo.GetCatName());
            scriptText.LoadText(fd.comment);
        }
        protected override void OnClick()
        {
        }
    }
}
