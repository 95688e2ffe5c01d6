/*
 * Offers a level-up for a cat and shows the level it would reach, one above its current level.
 * Confirming asks the model to level up that cat by id, and the base class then closes the panel.
 */
using System;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;
using Global;
using StringPref = Global.StringPref;

namespace Braralio{
    [Serializable]
    public class RoomConfirmLevelUp : RoomConfirmBase<CatInfo>
    {
        [SerializeField][Widget("pnl_levelup/Text")    ] Text lvText;


        protected override void OnOpen()
        {
            var catInfo = arg;

            lvText.text = (catInfo.level + 1).ToString();
        }

        protected override void OnClick()
        {
            var catInfo = arg;

            Global.model.LevelUp(catInfo.id);
        }
    }
}
