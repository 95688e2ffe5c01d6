/*
 * Serializable item definition keyed by string id, with display text, type, use effect, equip tags
 * and scored feedback comments; its derived flags depend on type alone.
 */
using System;
using UnityEngine;

namespace Braralio {
  [Serializable]
  public class ItemFeedback {
    public int score;
    public string comment;
  }

  [Serializable]
  public class ItemData : IDataForFind<string> {
    [SerializeField]
    public string id;
    [SerializeField]
    public string refName;
    [SerializeField]
    public string iconName;
    [SerializeField]
    public string itemName;
    [SerializeField]
    public string itemDesc;
    [SerializeField]
    public ItemType type;
    [SerializeField]
    public ItemEquipType equipType;
    [SerializeField]
    public ItemUseType useType;
    [SerializeField]
    public int useValue;

    [SerializeField]
    public string[] equipTagz;
    [SerializeField]
    public ItemFeedback[] feedbackz;

    /// <summary>
    /// Only Furniture is not stackable, which makes this exactly the opposite of isEquipable.
    /// </summary>
    public bool isStackable { get { return type != ItemType.Furniture; } }

    /// <summary>
    /// Consumable and Food items are usable, and every other type, Furniture included, is not.
    /// </summary>
    public bool isUsable {
      get {
        switch(type) {
          case ItemType.Consumable:
          case ItemType.Food:
            return true;
        }
        return false;
      }
    }

    public bool isEquipable {
      get {
        switch(type) {
          case ItemType.Furniture:
            return true;
        }
        return false;
      }
    }

    public string key { get { return id; } }
  }
}
