/*
 * Butler talk panel; it supplies the Butler type and the butler speak seed to the shared line
 * choice in Click.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Braralio
{
    [Serializable]
    public class LobbyPanelNpcButler : LobbyPanelNpcBase
    {
        protected override NpcType npcType { get { return NpcType.Butler; } }

        protected override int speakSeed { get { return Global.account.lobby.butlerSpeak.seed; } }
    }
}
