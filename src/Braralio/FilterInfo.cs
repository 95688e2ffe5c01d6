/*
 * Pairs an item type with an equip type for filtering; the constructor only stores both.
 */
using UnityEngine;

namespace Braralio {
  public class FilterInfo {
    public ItemType filterType;
    public ItemEquipType filterEquipType;

    public FilterInfo(ItemType filterType, ItemEquipType filterEquipType) {
      this.filterType = filterType;
      this.filterEquipType = filterEquipType;
    }
  }
}
