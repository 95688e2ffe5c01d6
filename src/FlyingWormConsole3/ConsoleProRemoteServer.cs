/*
 * Component whose only behaviour is logging a fixed message on Awake. The port field defaults to
 * 51000 and, like useNATPunch, can be edited in the inspector.
 */
using UnityEngine;

namespace FlyingWormConsole3 {
    public class ConsoleProRemoteServer : MonoBehaviour {

        public bool useNATPunch;
        public int port = 51000;

        /// <summary>
        /// Awake this instance.
        /// </summary>
        public void Awake() {
            Debug.Log ("Console Pro Remote Server is disabled in release mode, please use a Development build or define DEBUG to use it");
        }
    }
}
