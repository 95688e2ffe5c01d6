/*
 * Previews how the room field's cat would look with a new item equipped. OnStart creates one
 * anchor under equipz for each of twelve equip slots, named after the equip type. DoConfirm fills
 * every anchor and then opens the panel. The confirm button only closes it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Global;

namespace Braralio{
    [Serializable]
    public class RoomConfirmPreview : PanelBase
    {
        [SerializeField][Widget("equipz")    ] RectTransform equipTf;
        [SerializeField][Widget("pnl_confirm_popout")    ] Button confirmBtn;
        FieldAnchor[] m_equipAnchorz;

        protected override void OnStart()
        {
            m_equipAnchorz = new FieldAnchor[12];
            for (var i = 0; i < 12; i++)
            {
                // Slot index i maps to equip type i + 1, so index 0 holds the type whose value is
                // 1. DoConfirm indexes the account's equip list the same way.
                var et = (ItemEquipType)(i + 1);
                var anchor = new FieldAnchor(equipTf, et.ToString());
                m_equipAnchorz[i] = anchor;
            }

            confirmBtn.onClick.AddListener(()=>
            {
                Close();
            });
        }

        public void DoConfirm(ItemData newItemData)
        {
            var catInfo = Global.view.room.field.catInfo;
            var account = Global.account;
            var equipz = account.inven.GetEquipz(catInfo.data.id);
            for (var i = 0; i < 12; i++)
            {
                var item = equipz[i];
                var anchor = m_equipAnchorz[i];
                var et = (ItemEquipType)(i + 1);
                string config = string.Empty;

                // For each slot, the new item is used if its type matches. Otherwise the currently
                // equipped item is used, and failing that the type's default. So only the slot
                // matching the new item's type differs from the current look.
                if (newItemData.equipType == et) {
                    config = newItemData.refName;
                } else if (item != null) {
                    config = item.data.refName;
                } else {
                    config = ViewUtil.GetDefaultEquip(et);
                }
                
                anchor.SetInstance(config);
            }

            Open();
        }
    }
}
