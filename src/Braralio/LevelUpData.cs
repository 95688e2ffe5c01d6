/*
 * Per-level requirements grouped by groupId, so Where returns every level of one group in table
 * order.
 */
using System;

namespace Braralio {
  [Serializable]
  public class LevelUpData : IDataForWhere<string> {
    public string groupId;
    public int lv;
    public int gainHeart;
    public int talkCount;
    public int walkCount;
    public int feedCount;
    public CurrencyData needCurrency;

    public string groupKey { get { return groupId; } }
  }
}
