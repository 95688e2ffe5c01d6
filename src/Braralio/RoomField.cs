/*
 * Scene component holding the room's RoomFieldRoot; Reset calls ResetAll on it with the name
 * "RoomField".
 */
using Global;
using UnityEngine;

namespace Braralio{
	public class RoomField : LoadableMonoBehaviour
    {
        [SerializeField]  public RoomFieldRoot root = new RoomFieldRoot();

        public void Reset()
        {
            root.ResetAll("RoomField");
        }
        
    }
}
