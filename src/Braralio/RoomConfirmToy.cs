/*
 * Shows a toy scene for an item. Among the slots under toyGroup, only the one whose GameObject
 * name equals the item's refName is opened. Inside it, only the cat group named after the current
 * room cat's refName is active. Clicking only closes the panel.
 */
using System;
using Global;
using UnityEngine;


namespace Braralio{
    [Serializable]
    public class RoomConfirmToy : RoomConfirmBase<ItemData>
    {
        [SerializeField][Widget("toyGroup"    )   ] RoomToySlot[] toySlotz = new RoomToySlot[0];

        protected override void OnOpen()
        {
            var itemData = arg;

            foreach (var toySlot in toySlotz)
            {
                // Names are compared exactly, so prefab object names must match the data's refName
                // strings.
                var isMatch = toySlot.gameObject.name == itemData.refName;
                if (isMatch)
                {
                    toySlot.Open();

                    foreach (var catGroup in toySlot.braralio)
                    {
                        var catMatch = Global.view.room.curCat.data.refName == catGroup.gameObject.name;
                        catGroup.SetActive(catMatch);
                    }
                }
                else
                {
                    toySlot.Close();
                }
            }

        }

        protected override void OnClick()
        {
        }
        [Serializable]
        class RoomToySlot: PanelBase
        {
            [SerializeField][Widget("catGroup")    ] public GameObject[] braralio = new GameObject[0];
        }
    }
}
