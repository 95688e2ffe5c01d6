/*
 * NPC speech row keyed by int id: check type, NPC type, portrait and page.
 */
namespace Braralio {
	public class NpcSpeakData : IDataForFind<int>
	{
		public int id;
		public SpeakCheckType checkType;
		public NpcType npcType;
    public string portrait;
    public string page;

    public int key { get { return id; } }
  }
}
