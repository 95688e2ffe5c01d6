/*
 * Gold newsboy panel; it only supplies the GoldBoy type to the shared newsboy behaviour.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Braralio
{
    [Serializable]
    public class LobbyPanelNpcNewsboyGold : LobbyPanelNewsboyBase
    {
        protected override NpcType npcType { get { return NpcType.GoldBoy; } }
    }


}
