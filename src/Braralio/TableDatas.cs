/*
 * Small serializable value types shared by the tables: currency amounts, min/max ranges, heart
 * gains per action, NPC timing, purchase entries and item amounts keyed by item id.
 */
using System;
using UnityEngine;

namespace Braralio {
  [Serializable]
  public class MoneyData {
    public int gem;
    public int gold;
    public int heart;
  }

  [Serializable]
  public class MinMaxData {
    public int min;
    public int max;

    public int GetRandom() {
      // Unity's int Range excludes max: min 3 and max 6 yield 3, 4 or 5, and min equal to max
      // returns min.
      return UnityEngine.Random.Range(min, max);
    }
  }

  [Serializable]
  public class HeartPerAction {
    public float factorPerScore;
    public int increment;
  }

  [Serializable]
  public class BaseNpcData {
    public int speakRefreshMin;
  }

  [Serializable]
  public class CatGodData {
    public int speakRefreshMin;
    public MinMaxData appearMin;
    public int disappearMin;
  }

  [Serializable]
  public class PeddlerData {
    public int speakRefreshMin;
    public int[] appearMinz;
    public int disappearMin;
  }

  [Serializable]
  public class NewsBoyData {
    public int gemReward;
    public int goldReward;
    public int heartReward;
    public int speakRefreshMin;
    public int[] appearMinz;
    public int disappearMin;
  }

  [Serializable]
  public class CurrencyData : MoneyData {
    public ItemAmountData[] itemz;
  }

  [Serializable]
  public class ItemAmountData : IDataForFind<string> {
    public string id;
    public int amount;

    public string key { get { return id; } }
  }

  [Serializable]
  public class PurchaseData {
    public string productId;
    public int gem;
  }
}
