/*
 * Unity component that holds the lobby overlay root, which does the actual work.
 */
using UnityEngine;

namespace Braralio
{
    public class LobbyOverlay : LoadableMonoBehaviour, MonoBehaviourInterface.IAwake
    {
        [SerializeField] public LobbyOverlayRoot root = new LobbyOverlayRoot();

        /// <summary>
        /// Called by Unity in the editor when the component is reset, and passes the name
        /// LobbyOverlay to the root.
        /// </summary>
        public void Reset() 
        {
            this.root.ResetAll("LobbyOverlay");
        }
    }
}
