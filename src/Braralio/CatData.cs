/*
 * Serializable cat tables: CatData holds sprite and group ids plus nested display strings and is
 * keyed by string id, while CatStateData describes one state with a sprite, duration range and
 * probability, keyed by its enum value.
 */
using System;
using UnityEngine;

namespace Braralio {
  [Serializable]
  public class CatData : IDataForFind<string> {
    [SerializeField]
    public string id;
    [SerializeField]
    public string refName;
    [SerializeField]
    public string eatSpriteName;
    [SerializeField]
    public int digestive;
    [SerializeField]
    public string memoGroupId;
    [SerializeField]
    public string eventGroupId;
    [SerializeField]
    public string levelUpGroupId;

    [SerializeField]
    public CatStringData stringGroup;

    public string key { get { return id; } }
  }

  [Serializable]
  public class CatStringData {
    public string defaultName;
    public string number;
    public string gender;
    public string personality;
    public string[] roomCommentz;
    public string[] hobbyz;
  }

	[Serializable]
	public class CatStateData : IDataForFind<CatStateType>
	{
		public CatStateType id;
		/// <summary>
		/// On a new instance these string fields start as empty strings, not null.
		/// </summary>
		public string sprite = string.Empty;
		public int durationMin;
		public int durationMax;
		public string anchor = string.Empty;
		public string bubble = string.Empty;
		public int prob;
		public string name = string.Empty;

		public bool isNormalState
		{
			get
			{
				// Nine listed states, Idle through Special2, count as normal; any other
				// CatStateType value falls through the switch and returns false.
				switch (id)
				{
					case CatStateType.Idle:
					case CatStateType.Back:
					case CatStateType.Sleep:
					case CatStateType.Scratch:
					case CatStateType.Stretching:
					case CatStateType.Eat:
					case CatStateType.Grooming:
          case CatStateType.Special1:
          case CatStateType.Special2:
						return true;
				}

				return false;
			}
		}

		public CatStateType key{get{ return id; }}
	}
}
