/*
 * Heart newsboy panel; it only supplies the HeartBoy type to the shared newsboy behaviour.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Braralio
{
    [Serializable]
    public class LobbyPanelNpcNewsboyHeart : LobbyPanelNewsboyBase
    {
        protected override NpcType npcType { get { return NpcType.HeartBoy; } }
    }
}
