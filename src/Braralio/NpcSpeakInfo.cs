/*
 * Last speak time in seconds and a seed for one NPC.
 */
using UnityEngine;

namespace Braralio
{
    [System.Serializable]
    public class NpcSpeakInfo
    {
        public int lastSec;
        public int seed;
    }
}
