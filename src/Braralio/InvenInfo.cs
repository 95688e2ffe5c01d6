/*
 * Serializable inventory of item slots with queries over it. Each query reads item.data, so every
 * slot needs SetData called with its table data first. Slots with zero amount are kept in the
 * array but left out of the results.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Braralio
{
    [System.Serializable]
    public class InvenInfo
    {
        [SerializeField]
        public ItemSlotInfo[] itemz = new ItemSlotInfo[0];

        /// <summary>
        /// Builds a fixed array of 12 indexed by equip type minus one, e.g. equip type 3 lands in
        /// slot 2. Positions with nothing equipped stay null, and a later item with the same equip
        /// type overwrites an earlier one.
        /// </summary>
        public ItemSlotInfo[] GetEquipz(string catId)
        {
            var equipz = new ItemSlotInfo[12];
            for (var i = 0; i < itemz.Length; ++i)
            {
                var item = itemz[i];
                if (item.amount == 0)
                {
                    continue;
                }
                // Only furniture is placed into equip positions.
                if (item.data.type != ItemType.Furniture)
                {
                    continue;
                }
                if (item.equipCatId != catId)
                {
                    continue;
                }
                equipz[(int)item.data.equipType - 1] = item;
            }
            return equipz;
        }

        /// <summary>
        /// Lists every slot whose amount is above 0, in inventory order.
        /// </summary>
        public ItemSlotInfo[] GetHavedItemz()
        {
            var havedItemz = new List<ItemSlotInfo>();
            for (var i = 0; i < itemz.Length; ++i)
            {                
                var item = itemz[i];
                if (item.amount > 0)
                {
                    havedItemz.Add(item);
                }
            }
            return havedItemz.ToArray();

        }

        /// <summary>
        /// Passing None for itemType or equipType turns that filter off, so None and None returns
        /// every held item.
        /// </summary>
        public ItemSlotInfo[] GetHavedItemz(ItemType itemType, ItemEquipType equipType)
        {
            var havedItemz = new List<ItemSlotInfo>();
            for (var i = 0; i < itemz.Length; ++i)
            {
                var item = itemz[i];
                if (item.amount == 0)
                {
                    continue;
                }
                if (itemType != ItemType.None && item.data.type != itemType)
                {
                    continue;
                }
                if (equipType != ItemEquipType.None && item.data.equipType != equipType)
                {
                    continue;
                }
                havedItemz.Add(item);
            }
            return havedItemz.ToArray();
        }
    }
}
