/*
 * Drives one lobby door slot from a cat record and decides what a click on it opens. ApplyCatInfo
 * stores the record and switches the face, hidden silhouette and nametag parts among three looks.
 * A null record gives a closed door, an inactive cat a hidden silhouette with the empty tag, and
 * an active cat its face with either the event badge or its name. The click handler, registered at
 * start, reads the same stored record to choose between the room, the unlock popup and the notice.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Serialization;

namespace Braralio
{
    [Serializable]
    public class LobbyDoorButton : PanelBase
    {
        [SerializeField, Widget("btn_catslot")] public EventTrigger eventTrigger;
        [SerializeField, Widget("btn_catslot/img_catface")] public Image liveImage;
        [SerializeField, Widget("btn_catslot/slot_cathide/img_cathide")] public Image hideImage;
        [SerializeField, Widget("btn_catslot/slot_cathide")] public GameObject hideGo;
        [SerializeField, Widget("pnl_nametag/img_event")] public GameObject eventGo;
        [SerializeField, Widget("pnl_nametag/img_empty")] public GameObject emptyGo;
        [SerializeField, Widget("pnl_nametag/img_closed")] public GameObject closedGo;
        [SerializeField, Widget("pnl_nametag/Text")] public Text catNameText;

        CatInfo m_catInfo;

        protected override void OnStart()
        {
            this.eventTrigger.AddClickTrigger(OnClickButton);
        }

        public void ApplyCatInfo(CatInfo catInfo)
        {
            // Stored even when null, so a later click falls through to the notice.
            this.m_catInfo = catInfo;
            if (catInfo != null)
            {
                var faceName = Global.ViewUtil.GetSpriteName(catInfo.data, CatSpriteTag.Face);
                var face = Loader.inst.GetSprite(faceName);

                var hideName = Global.ViewUtil.GetSpriteName(catInfo.data, CatSpriteTag.Hide);
                var hide = Loader.inst.GetSprite(hideName);

                // Face and silhouette slot are opposites: an active cat shows its face, while an
                // inactive one shows the hidden sprite and the empty tag.
                this.liveImage.gameObject.SetActive(catInfo.isActive);
                this.liveImage.sprite = face;
                this.hideImage.sprite = hide;
                this.hideImage.gameObject.SetActive(true);
                this.hideGo.SetActive(!catInfo.isActive);
                this.emptyGo.SetActive(!catInfo.isActive);
                this.closedGo.SetActive(false);
                if (catInfo.isActive)
                {
                    // An event cat shows the event badge in place of its name, and the name text
                    // is still set either way.
                    var isEvent = catInfo.state.isEvent;
                    this.eventGo.SetActive(isEvent);
                    this.catNameText.SetLocaleText(catInfo.GetCatName());
                    this.catNameText.gameObject.SetActive(!isEvent);
                }
                else
                {
                    this.eventGo.SetActive(false);
                    this.catNameText.gameObject.SetActive(false);
                }
            }
            else
            {
                this.liveImage.gameObject.SetActive(false);
                this.hideImage.gameObject.SetActive(false);
                this.hideGo.SetActive(true);
                this.eventGo.SetActive(false);
                this.emptyGo.SetActive(false);
                this.closedGo.SetActive(true);
                this.catNameText.gameObject.SetActive(false);
            }
        }

        void OnClickButton()
        {
            if (this.m_catInfo != null)
            {
                if (this.m_catInfo.isActive)
                {
                    // Only active cats open a room, and the inactive ones go to the unlock popup
                    // with the same record.
                    Global.view.OpenRoom(this.m_catInfo);
                }
                else
                {
                    Global.view.lobby.OpenPopupCatUnlock(this.m_catInfo);
                }
            }
            else
            {
                Global.view.lobby.OpenNotice();
            }
        }
    }
}
