/*
 * Serializable achievement record with prerequisite ids, a target kind, category id and count, and
 * gem, gold and item rewards, found through its int key.
 */
using System;

namespace Braralio {
  [Serializable]
  public class AchieveData : IDataForFind<int> {
    public int id;
    public int[] needPrevIdz;
    public AchieveType type;
    public string desc;
    public string icon;
    public int sortingPriority;
    public AchieveTargetType targetType;
    public string targetCatId;
    public int targetCount;
    public int rewardGem;
    public int rewardGold;
    public string rewardItemId;

    public int key { get { return id; } }
  }
}
