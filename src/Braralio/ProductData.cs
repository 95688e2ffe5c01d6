/*
 * Serializable shop product keyed by string id: the item it sells, slot type, stock, appearChange
 * and appearLv values, and a MoneyData price.
 */
using System;
using UnityEngine;

namespace Braralio {
  [Serializable]
  public class ProductData : IDataForFind<string> {
    [SerializeField]
    public string id;
    [SerializeField]
    public string itemId;
    [SerializeField]
    public ProductSlotType slotType;
    [SerializeField]
    public int itemStock;
    [SerializeField]
    public int appearChange;
    [SerializeField]
    public int appearLv;
    [SerializeField]
    public MoneyData price;

    public string key { get { return id; } }
  }
}
