/*
 * Lays out one room field per live cat side by side along world x, 700 units apart, and moves one
 * world camera between them. Init must run before OpenRoom, which places and opens each field,
 * puts the camera on the chosen cat's room and refreshes. MoveSlide and EndSlide handle swipes and
 * share m_slideOffset and m_slideState with UpdateAll, which eases the leftover offset back to
 * zero each frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Braralio
{
	public class RoomFieldMgr
	{
		private Camera m_worldCamera;
		private RoomOverlayRoot m_overlay;
		private RoomFieldRoot[] m_fieldz;
		private int m_curRoomIndex;
		private int m_maxRoomIndex;
		private float m_slideOffset;
		private float m_slideStartTime;
		/// <summary>
		/// Stop means the camera rests on the current room, Slide means a drag is in progress, and
		/// Rollback means EndSlide has run and UpdateAll is easing the offset.
		/// </summary>
		private SlideState m_slideState;

		public RoomFieldRoot field { get { return m_fieldz[m_curRoomIndex]; } }
		public RoomOverlayRoot overlay { get { return m_overlay; } }
		public CatInfo curCat { get { return m_fieldz[m_curRoomIndex].catInfo; } }

		public void Init()
		{
			var worldCamera = Loader.inst.GetRootObject<Camera>();
			m_worldCamera = worldCamera;

			var overlayRoot = Loader.inst.GetRootObject<RoomOverlay>();
			overlayRoot.canvas.worldCamera = worldCamera;
			overlayRoot.root.InitAll();
			m_overlay = overlayRoot.root;

			var fieldRoot = Loader.inst.GetRootObject<RoomField>();
			fieldRoot.canvas.worldCamera = worldCamera;
			m_fieldz = new RoomFieldRoot[]
			{
				fieldRoot.root
			};
			PanelBase.Util.ResizeArrayPanel(ref m_fieldz, Global.data.cat.Length);
			fieldRoot.root.InitAll();

			m_slideState = SlideState.Stop;
			m_curRoomIndex = 0;
		}

		public void OpenRoom(string catId)
		{
			var braralio = Global.account.house.GetLiveBraralio();
			PanelBase.Util.ResizeArrayPanel(ref m_fieldz, braralio.Length);
			for (var i = 0; i < braralio.Length; ++i)
			{
				var cat = braralio[i];
				var field = m_fieldz[i];
				field.gameObject.transform.position = new Vector3(i * 700f, 0f, 0f);
				field.SetCatInfo(cat);
				field.Open();
			}
			m_overlay.Open();
			m_curRoomIndex = braralio.FirstIndex(catId);
			m_maxRoomIndex = braralio.Length; 
			m_worldCamera.transform.position = new Vector3(m_curRoomIndex * 700f, 0f, -10f);
			Refresh();
		}

		public void Close()
		{
			m_overlay.Close();
			foreach (var f in m_fieldz)
				f.Close();
		}

		public void MoveSlide(float xDelta)
		{
			if (m_slideState != SlideState.Slide)
			{
				m_slideState = SlideState.Slide;
				m_slideStartTime = Time.time;
			}
			// Converts the screen-pixel delta to world units: on a 1280-pixel-wide screen, a
			// 100-pixel drag adds 50 to the offset.
			m_slideOffset += (xDelta * 640f / Screen.width);
			m_worldCamera.transform.position = new Vector3(m_curRoomIndex * 700f + m_slideOffset, 0f, -10f);
		}

		public void Refresh()
		{
			field.Refresh();
			overlay.RefreshAll();
		}

		public void EndSlide()
		{
			var slidedTime = Time.time - m_slideStartTime;
			var slideVelocity = m_slideOffset / slidedTime;
			// Passing 300 units, or 200 units per second, switches room. The offset then shifts by
			// one room width so the camera does not jump: index 2 with offset -350 sits at x 1050,
			// and index 1 with offset 350 is still at 1050.
			if (m_slideOffset < -300f || slideVelocity < -200f)
			{
				if (m_curRoomIndex > 0)
				{
					--m_curRoomIndex;
					m_slideOffset = m_slideOffset + 700f;
					Refresh();
				}
			}
			else if (m_slideOffset > 300f || slideVelocity > 200f)
			{
				if (m_curRoomIndex < m_maxRoomIndex - 1)
				{
					++m_curRoomIndex;
					m_slideOffset = m_slideOffset - 700f;
					Refresh();
				}
			}
			m_slideState = SlideState.Rollback;
		}

		public void UpdateAll()
		{
			if (m_slideState == SlideState.Rollback)
			{
				// Decays by 10% per frame while far from the room, then by 40% per frame, and
				// snaps to zero under one unit: 60 becomes 54, and 40 becomes 24.
				if (Mathf.Abs(m_slideOffset) > 50f)
					m_slideOffset *= 0.9f;
				else
				{
					m_slideOffset *= 0.6f;
					if (Mathf.Abs(m_slideOffset) < 1f)
					{
						m_slideOffset = 0f;
						m_slideState = SlideState.Stop;
					}
				}
				m_worldCamera.transform.position = new Vector3(m_curRoomIndex * 700f + m_slideOffset, 0f, -10f);
			}
			m_fieldz[m_curRoomIndex].UpdateAll();
			m_overlay.UpdateAll();
		}

		enum SlideState
		{
			Stop,
			Slide,
			Rollback,
		}
	}
}
