/*
 * Maps a mileage amount to an item id, keyed by int id.
 */
using System;

namespace Braralio {
	[Serializable]
	public class MileageData : IDataForFind<int>
	{
		public int id;
    public int mileage;
    public string itemId;

    public int key { get { return id; } }
  }
}
