/*
 * Shows one localized system message chosen by a LocalePreserveKey argument; clicking only closes
 * the panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Global;

namespace Braralio{
    [Serializable]
    public class RoomConfirmSystemMsg : RoomConfirmBase<LocalePreserveKey>
    {
        [SerializeField][Widget("Panel/Text")          ] private Text msgText;

        protected override void OnOpen()
        {
            var arg = this.arg;
            msgText.LoadText(arg);
        }
        protected override void OnClick()
        {
        }
    }
}
