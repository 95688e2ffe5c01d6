/*
 * Shows the result of a gem pocket: the pocket item's name and a localized line built from
 * GEM_PK_FORMAT with the pocket's resultArg. Clicking only closes the panel.
 */
using System;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;
using Global;
using StringPref = Global.StringPref;

namespace Braralio{
    [Serializable]
    public class RoomConfirmGemPk: RoomConfirmBase<PocketInfo>
    {
        [SerializeField][Widget("pnl_gempk/Text")    ] Text itemName;
        [SerializeField][Widget("pnl_sysMsg/txt_toy")  ] Text resultText;

        protected override void OnOpen()
        {
            var pocket = arg;

            itemName.LoadText(pocket.itemData.itemName);
            resultText.LoadText(LocalePreserveKey.GEM_PK_FORMAT, pocket.resultArg);
        }

        protected override void OnClick()
        {
        }
    }
}
