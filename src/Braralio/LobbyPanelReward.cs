/*
 * Empty lobby reward panel class with no fields or members.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Braralio
{ 
    public class LobbyPanelReward
    {
    }
}
