/*
 * Row showing one item needed for a level-up: its icon, its name, and the held amount against the
 * needed amount. These come from the account inventory entry found for the item id, and setting
 * the data also opens the row.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

namespace Braralio
{
    [Serializable]
    public class PanelNeedItem : PanelBase
    {
        #region UiWidget
        [SerializeField, Widget("img_icon")]
        protected Image icon;
        [SerializeField, Widget("txt_itemname")]
        protected Text itemNameText;
        [SerializeField, Widget("txt_slash")]
        protected RoomPanelLevelUpNeedz itemAmmount = new RoomPanelLevelUpNeedz();
        #endregion

        public void SetItemData(ItemAmountData data)
        {
            var account = Global.account;
            var itemSlotInfo = account.inven.itemz.First(data.id);
            
            icon.sprite = Loader.inst.GetSprite(itemSlotInfo.data.iconName);
            itemNameText.LoadText(itemSlotInfo.data.itemName);
            // The held amount goes first and the needed amount second.
            itemAmmount.SetValue(itemSlotInfo.amount, data.amount);

            Open();
        }
    }
}
