/*
 * Serializable lobby state: mileage level and progress, NPC open flags, last and next times in
 * seconds, per-NPC speak records, and the peddler's current products.
 */
namespace Braralio
{
    [System.Serializable]
    public class LobbyInfo
    {
        public int curMileageLv;
        public int elapsedMileage;

        public bool isCatGodOpened;
        public int catGodLastSec;
        public int catGodNextSec;

        public int newsboyLastSec;
        public NpcType newsboyLastType;

        public bool isPedderOpened;
        public int peddlerLastSec;

        public NpcSpeakInfo butlerSpeak = new NpcSpeakInfo();
        public NpcSpeakInfo catGodSpeak = new NpcSpeakInfo();
        public NpcSpeakInfo peddlerSpeak = new NpcSpeakInfo();
        public NpcSpeakInfo newsboySpeak = new NpcSpeakInfo();

        public ProductInfo[] peddlerProductz = new ProductInfo[0];
    }
}
