/*
 * Confirms a healing item. The item name is shown on its own and also as the argument of the
 * HEAL_FORMAT message. Clicking only closes the panel.
 */
using System;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;
using Global;
using StringPref = Global.StringPref;

namespace Braralio{
    [Serializable]
    public class RoomConfirmHeal: RoomConfirmBase<ItemData>
    {
        [SerializeField][Widget("pnl_drug/Text")    ] Text itemName;
        [SerializeField][Widget("pnl_sysMsg/txt_toy")  ] Text resultText;

        protected override void OnOpen()
        {
            var itemData = arg;

            itemName.LoadText(itemData.itemName);
            resultText.LoadText(LocalePreserveKey.HEAL_FORMAT, itemData.itemName);
        }

        protected override void OnClick()
        {
        }
    }
}
