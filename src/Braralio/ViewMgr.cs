/*
 * Switches the game between the lobby overlay and the room view, and forwards the per-frame update
 * to whichever one is open. Init must run before Start: it binds the overlay canvas to the root
 * camera, keeps the overlay root and creates the room manager. Start then initialises both and
 * opens the lobby. Opening either side closes the other and records the state that Update switches
 * on. Until the first open, the state is Loading, and in that state Update does nothing.
 */
using UnityEngine;

namespace Braralio
{
	public class ViewMgr 
	{
		enum ViewState
		{
			Loading, Lobby, Room,
		}

		LobbyOverlayRoot m_lobbyOverlay;
		ViewState m_viewState;

		public RoomFieldMgr room { get; private set; }
		public LobbyOverlayRoot lobby { get{ return m_lobbyOverlay; } }
		public bool IsLobbyOpened { get{ return m_viewState == ViewState.Lobby; } }
		public bool IsRoomOpened { get{ return m_viewState == ViewState.Room; } }

		public void Init()
		{
			var camera = Loader.inst.GetRootObject<Camera>();
			var overlay = Loader.inst.GetRootObject<LobbyOverlay>();
			overlay.canvas.worldCamera = camera;
			m_lobbyOverlay = overlay.root;
			room = new RoomFieldMgr();
		}

		public void Start()
		{
			lobby.InitAll();
			room.Init();
			OpenLobby();
		}

		//-------------------------------------------------------------------------

		public void OpenLobby()
		{
            lobby.Open();
			lobby.Refresh();
			room.Close();
			m_viewState = ViewState.Lobby;
		}

		//-------------------------------------------------------------------------

		public void OpenRoom(CatInfo catInfo)
		{
			lobby.Close();
			
            room.OpenRoom(catInfo.id);

			m_viewState = ViewState.Room;
		}

		//-------------------------------------------------------------------------

		public void Update()
		{
			switch(m_viewState)
			{
			case ViewState.Lobby:
				lobby.UpdateAll();
				break;
			case ViewState.Room:
				room.UpdateAll();
				break;
			}
		}
	}

}
