/*
 * Renames the current room cat using an item. OnOpen shows the cat's face and hands OnReturnText
 * to the name input. isClickForEnd is false, so the confirm button never closes the panel; it
 * closes only after a name comes back.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Global;


namespace Braralio{
    [Serializable]
    public class RoomConfirmRename : RoomConfirmBase<ItemSlotInfo>
    {
        [SerializeField][Widget("pnl_for_input/target_face")    ] Image portraitImage;
        [SerializeField][Widget("pnl_for_input/InputField")    ] PanelInputName inputName = new PanelInputName();
        
        protected override void OnOpen()
        {
            var catInfo = Global.view.room.curCat;

            var sprite_name = ViewUtil.GetSpriteName(catInfo.data, CatSpriteTag.Face);
            portraitImage.sprite = Loader.inst.GetSprite(sprite_name);


            inputName.SetReturnFunc(OnReturnText);
        }


        void OnReturnText(string name)
        {
            var catInfo = Global.view.room.curCat;

            // The name is changed first, then the item given by the slot's id is used. Both act on
            // the current room cat as read when the name returns, not when the panel opened.
            Global.model.ChangeCatName(catInfo.id, name);
            Global.model.UseItem(catInfo.id, arg.id);
            Close();
        }

        protected override bool isClickForEnd { get {
                return false;
            } }

        protected override void OnClick()
        {
          
        }
    }
}
