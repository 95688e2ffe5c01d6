/*
 * Memo record keyed by int id, with type, background, cat group, priority and conditions on cat,
 * level, achievement and room grade.
 */
using System;

namespace Braralio {
  [Serializable]
  public class MemoData : IDataForFind<int> {
    public int id;
		public MemoType type;
		public string bg;
    public string catGroupId;
    public int priority;
    public string targetCatId;
    public int catLv;
    public int achieveId;
		public int roomGrade;
    public string comment;

    public int key { get { return id; } }
  }
}
