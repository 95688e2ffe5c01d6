/*
 * Event records keyed by int id and grouped by cat id for Where lookups; each holds unlock
 * conditions, a background, ordered script lines and choices with rewards.
 */
using System;

namespace Braralio {
	public class EventSrciptData
	{
    public string portrait;
    public string page;
  }

	public class EventChoiseData
	{
    public string title;
    public string page;
    public int reward;
  }

  [Serializable]
  public class EventData : IDataForFind<int>, IDataForWhere<string> {
    public int id;
    public string catId;
		public EventType type;
		public int unlockCatLv;
    public int unlockAchieveId;

    public string eventBg;
		public string eventBgName;
		public EventSrciptData[] scriptz;
    public EventChoiseData[] choisez;

    public int key { get { return id; } }
    public string groupKey { get { return catId; } }
  }
}
