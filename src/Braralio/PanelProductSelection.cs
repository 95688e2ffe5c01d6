/*
 * Detail panel for a shop product. SetProduct writes one product's name, type, description, price,
 * stack amount and icon. The buy, keep and preview buttons are public so that owning panels attach
 * their own listeners; the peddler panel fills this panel when a slot is chosen and hooks the buy
 * button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Braralio
{
    [Serializable]
    public class PanelProductSelection : PanelBase
    {
        #region UiWidget
        [SerializeField, Widget("btn_group/btn_keep")]
        public Button keepButton;
        [SerializeField, Widget("btn_group/btn_buy")]
        public Button buyButton;
        [SerializeField, Widget("btn_group/btn_previews")]
        public Button previewButton;

        [SerializeField, Widget("pnl_iteminfo/item_name/txt_itemname")]
        private Text itemNameText;
        [SerializeField, Widget("pnl_iteminfo/item_type/txt_itemtype")]
        private Text itemTypeText;
        [SerializeField, Widget("item_desc/txt_itemdesc")]
        private Text itemDescText;
        [SerializeField, Widget("slot_item/img_item")]
        private Image iconImage;
        [SerializeField, Widget("slot_item/img_item/img_stack")]
        private GameObject amountObj;
        [SerializeField, Widget("slot_item/img_item/img_stack/txt_stack")]
        private Text amountText;
        /// <summary>
        /// priceObj and priceText bind the same widget path, so turning priceObj off also hides the
        /// price text.
        /// </summary>
        [SerializeField, Widget("pnl_iteminfo/item_price/txt_price")]
        private GameObject priceObj;
        [SerializeField, Widget("pnl_iteminfo/item_price/txt_price")]
        private Text priceText;
        [SerializeField, Widget("pnl_iteminfo/item_price/txt_price/img_pricegold")]
        private GameObject priceGoldObj;
        [SerializeField, Widget("pnl_iteminfo/item_price/txt_price/img_pricegem")]
        private GameObject priceGemObj;
        [SerializeField, Widget("pnl_iteminfo/item_price/txt_price/img_priceheart")]
        private GameObject priceHeartObj;
        #endregion

        public void SetProduct(ProductInfo productInfo)
        {
            itemNameText.LoadText(productInfo.itemData.itemName);
            itemTypeText.LoadText(Global.ViewUtil.GetItemTypeString(productInfo.itemData));
            itemDescText.LoadText(productInfo.itemData.itemDesc);

            // Only one currency is shown, checked in the order gold, gem, heart. A price with both
            // gold and gem therefore shows gold only. E.g. gold 0 and gem 5 shows 5 with the gem
            // icon. A price with all three at zero hides the price object.
            if (productInfo.data.price.gold > 0)
            {
                priceObj.SetActive(true);
                priceGoldObj.SetActive(true);
                priceGemObj.SetActive(false);
                priceHeartObj.SetActive(false);
                priceText.text = Global.ViewUtil.GetCurrencyText(productInfo.data.price.gold);
            }
            else if (productInfo.data.price.gem > 0)
            {
                priceObj.SetActive(true);
                priceGoldObj.SetActive(false);
                priceGemObj.SetActive(true);
                priceHeartObj.SetActive(false);
                priceText.text = Global.ViewUtil.GetCurrencyText(productInfo.data.price.gem);
            }
            else if (productInfo.data.price.heart > 0)
            {
                priceObj.SetActive(true);
                priceGoldObj.SetActive(false);
                priceGemObj.SetActive(false);
                priceHeartObj.SetActive(true);
                priceText.text = Global.ViewUtil.GetCurrencyText(productInfo.data.price.heart);
            }
            else
                priceObj.SetActive(false);

            // Stackable items show the product's stock as a count on the icon; other items hide
            // the count.
            if (productInfo.itemData.isStackable)
            {
                amountObj.SetActive(true);
                amountText.text = Global.ViewUtil.GetCurrencyText(productInfo.data.itemStock);
            }
            else
                amountObj.SetActive(false);

            // The preview button may be left unassigned, hence the null check; when assigned, it
            // shows only for items that are not stackable.
            if (previewButton != null)
                previewButton.gameObject.SetActive(!productInfo.itemData.isStackable);

            var sprite = Loader.inst.GetSprite(productInfo.itemData.iconName);
            // The image type is set to Simple before the sprite is assigned, so the icon draws as
            // a plain image.
            iconImage.type = Image.Type.Simple;
            iconImage.sprite = sprite;
        }
    }
}
