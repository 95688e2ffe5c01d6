/*
 * Fills one shop slot from a ProductInfo: the name, a single price with its currency icon, the
 * stack amount, the sold-out and keep markers, and the icon sprite. The Widget-tagged fields are
 * bound to child objects by the given paths. Refresh resets visibility and text on each call, so
 * one slot can be reused for another product.
 */
using UnityEngine;
using UnityEngine.UI;
using Global;


namespace Braralio{
    [System.Serializable]
    public class PanelProductSlot : PanelBase
    {
        [SerializeField][Widget] 		public Toggle 		toggle;
        [SerializeField][Widget("ItemName")] 		Text 		nameText;
        [SerializeField][Widget("ItemIcon")] 		Image 		iconImage;
        [SerializeField][Widget("ItemIcon/img_stack")] 		GameObject 		amountObj;
        [SerializeField][Widget("ItemIcon/img_stack/txt_stack")] 		Text 		amountText;
        [SerializeField][Widget("txt_price")] 		GameObject 		priceObj;
        [SerializeField][Widget("txt_price")] 		Text 		priceText;
        [SerializeField][Widget("txt_price/img_pricegold")] 		GameObject 		priceGoldObj;
        [SerializeField][Widget("txt_price/img_pricegem")] 		GameObject 		priceGemObj;
        [SerializeField][Widget("txt_price/img_priceheart")] 		GameObject 		priceHeartObj;
        [SerializeField][Widget("img_keep")] 		GameObject 		keepObj;
        [SerializeField][Widget("border_soldout")] 		GameObject 		soldOutObj;


        public void Refresh(ProductInfo productInfo, bool isBuyable, bool isKeep)
        {
            nameText.LoadText(productInfo.itemData.itemName);
        
            // Only one currency is shown, checked in the order gold, gem, heart. A price with gold
            // 100 and gem 5 shows 100 with only the gold icon.
            if (productInfo.data.price.gold > 0)
            {
                priceObj.SetActive(true);
                priceGoldObj.SetActive(true);
                priceGemObj.SetActive(false);
                priceHeartObj.SetActive(false);
                priceText.text = ViewUtil.GetCurrencyText(productInfo.data.price.gold);
            }
            else if (productInfo.data.price.gem > 0)
            {
                priceObj.SetActive(true);
                priceGoldObj.SetActive(false);
                priceGemObj.SetActive(true);
                priceHeartObj.SetActive(false);
                priceText.text = ViewUtil.GetCurrencyText(productInfo.data.price.gem);
            }
            else if (productInfo.data.price.heart > 0)
            {
                priceObj.SetActive(true);
                priceGoldObj.SetActive(false);
                priceGemObj.SetActive(false);
                priceHeartObj.SetActive(true);
                priceText.text = ViewUtil.GetCurrencyText(productInfo.data.price.heart);
            }
            else
            {
                // With no positive price the whole price object is hidden. Its currency icons are
                // children of it, so they need no reset and keep their states from an earlier
                // call.
                priceObj.SetActive(false);
            }

            // Stackable items show the product's stock count. Other items hide the badge and leave
            // amountText as it was.
            if (productInfo.itemData.isStackable)
            {
                amountObj.SetActive(true);
                amountText.text = string.Format("{0}", productInfo.data.itemStock);
            }else
            {
                amountObj.SetActive(false);
            }

            // Sold-out products stay visible but cannot be toggled.
            toggle.interactable = !productInfo.isSoldOut;

            // A product that is not buyable keeps its layout and is only recoloured.
            // GetUsableColor supplies the colour for both the price and the name.
            var color = ViewUtil.GetUsableColor(isBuyable);
             priceText.color = color;
             nameText.color = color;
        

            // The sold-out border and keep marker may be unbound in the prefab, so a missing one
            // is skipped instead of throwing.
            if (soldOutObj != null)
            {
            soldOutObj.SetActive(productInfo.isSoldOut);
            }

            if (keepObj != null)
            {
            keepObj.SetActive(isKeep);
            }


            var sprite = Loader.inst.GetSprite(productInfo.itemData.iconName);
            // Type is set to Simple before the sprite is assigned, so an Image set up as sliced,
            // tiled or filled still draws the icon plainly.
            iconImage.type = Image.Type.Simple;
            iconImage.sprite = sprite;
        }
    }
}
