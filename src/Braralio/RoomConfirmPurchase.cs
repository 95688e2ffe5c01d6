/*
 * Reports a completed purchase of an integer amount. It shows the amount as currency text and the
 * PURCHASE_SUCCESS message formatted with that amount. Clicking only closes the panel.
 */
using System;
using Global;
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.UI;

using StringPref = Global.StringPref;

namespace Braralio{
[Serializable]
    public class RoomConfirmPurchase : RoomConfirmBase<int>
    {
        [SerializeField][Widget("pnl_gempk/Text")    ] public Text gemText;
        [SerializeField][Widget("pnl_sysMsg/txt_msg")  ] public Text msgText;

        protected override void OnOpen()
        {
            var arg = this.arg;
            gemText.text = Global.ViewUtil.GetCurrencyText(arg);
            msgText.LoadText(LocalePreserveKey.PURCHASE_SUCCESS, arg);
        }

        protected override void OnClick()
        {
        }
    }
}
