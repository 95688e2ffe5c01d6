/*
 * Top bar showing the gold, gem and heart amounts. Each setter formats its value with the shared
 * currency text helper and writes it to the matching label. The bar keeps no values, so callers
 * must set each amount again whenever it changes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Braralio
{
    [Serializable]
    public class LobbyPanelTopBar : PanelBase
    {
        #region UiWidget
        [SerializeField, Widget("pnl_gold/Text")]
        Text goldText;
        [SerializeField, Widget("pnl_gem/Text")]
        Text gemText;
        [SerializeField, Widget("pnl_heart/Text")]
        Text heartText;
        #endregion

        public void SetGold(int gold)
        {
            goldText.text = Global.ViewUtil.GetCurrencyText(gold);
        }

        public void SetGem(int gem)
        {
            gemText.text = Global.ViewUtil.GetCurrencyText(gem);
        }

        public void SetHeart(int heart)
        {
            heartText.text = Global.ViewUtil.GetCurrencyText(heart);
        }
    }
}
