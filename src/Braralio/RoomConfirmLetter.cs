/*
 * Shows a letter from MemoData: its background sprite when one is named, with the image hidden
 * otherwise, and its comment text. Clicking only closes the panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Global;

namespace Braralio{
    [Serializable]
    public class RoomConfirmLetter : RoomConfirmBase<MemoData>
    {
        [SerializeField][Widget("img_slot/img_letter")    ] Image bgImage;
        [SerializeField][Widget("pnl_letter/Text")    ] Text commentText;

        protected override void OnOpen()
        {
            var memoData = arg;

            if (memoData.bg.IsExist())
            {
                bgImage.sprite = Loader.inst.GetSprite(memoData.bg);
                bgImage.gameObject.SetActive(true);
            }
            else
            {
                bgImage.gameObject.SetActive(false);
            }
            
            commentText.LoadText(memoData.comment);
            Open();
        }
        protected override void OnClick()
        {
        }
    }
}
