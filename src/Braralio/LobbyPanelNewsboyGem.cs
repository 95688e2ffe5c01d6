/*
 * Gem newsboy panel; it only supplies the GemBoy type to the shared newsboy behaviour.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Braralio
{
    [Serializable]
    public class LobbyPanelNewsboyGem : LobbyPanelNewsboyBase
    {
        protected override NpcType npcType { get { return NpcType.GemBoy; } }
    }


}
