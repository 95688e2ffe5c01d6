/*
 * Builds the view of one cat's room: a stretched anchor layer per equipment slot plus Cat, Slide
 * and Event layers, each holding at most one prefab instance. Refresh rebuilds every equipment
 * prefab, places the cat on a spot that furniture offers for the cat's current state, and shows
 * the matching cat sprite and state bubble. The Slide layer forwards drags to RoomFieldMgr's
 * MoveSlide and EndSlide. The bubble opens overlay popups only for the cat currently on screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Linq;

namespace Braralio
{
	public class FieldAnchor
	{
		public Transform parent;
		public GameObject inst;

		/// <summary>
		/// Creates a child RectTransform stretched over the whole parent with zero offsets, so
		/// every anchor layer covers the same area as rootTf.
		/// </summary>
		public FieldAnchor(RectTransform parent, string anchorName)
		{
			var parentObj = new GameObject(anchorName);
			var parentTf = parentObj.AddComponent<RectTransform>();
			parentTf.SetParent(parent);
			parentTf.localScale = new Vector3(1f, 1f, 1f);
			parentTf.anchorMin = new Vector2(0f, 0f);
			parentTf.anchorMax = new Vector2(1f, 1f);
			parentTf.offsetMin = Vector2.zero;
			parentTf.offsetMax = Vector2.zero;
			this.parent = parentObj.transform;
		}

		/// <summary>
		/// Destroys the previous instance before creating the new one, so each anchor holds one
		/// prefab at a time; the first call has nothing to destroy.
		/// </summary>
		public void SetInstance(string prefabPath)
		{
			if (inst != null)
				Global.prefab.DestroyInstance(inst);
			GameObject instance = Global.prefab.CreateInstance(prefabPath, parent);
			inst = instance;
		}
	}

	[Serializable]
	public class RoomFieldRoot : BaseRoot
	{
		[SerializeField, Widget("Root")] private RectTransform rootTf;
		[SerializeField, Widget("Root/EventBubble")] private RectTransform bubbleTf;
		[SerializeField, Widget("Root/Default")] private RectTransform defaultTf;

		private FieldAnchor[] m_equipAnchorz;
		private FieldAnchor m_catAnchor;
		private FieldAnchor m_slideAnchor;
		private FieldAnchor m_eventAnchor;
		private CatInfo m_catInfo;

		public CatInfo catInfo { get { return m_catInfo; } }

		protected override void OnStart()
		{
			base.OnStart();

			// Slot i holds equipment type i + 1, the same mapping Refresh uses for default
			// prefabs, and each anchor is named after that enum value.
			m_equipAnchorz = new FieldAnchor[12];
			for (int i = 0; i < 12; ++i)
			{
				var equip = (ItemEquipType)(i + 1);
				var anchorName = equip.ToString();
				var anchor = new FieldAnchor(rootTf, anchorName);
				m_equipAnchorz[i] = anchor;
			}

			// Created after the equipment anchors, so these layers come later in sibling order and
			// are drawn above the furniture, with the Event layer topmost.
			m_catAnchor = new FieldAnchor(rootTf, "Cat");

			m_slideAnchor = new FieldAnchor(rootTf, "Slide");

			m_eventAnchor = new FieldAnchor(rootTf, "Event");

			var bubbleButton = bubbleTf.GetComponent<Button>();
			bubbleButton.onClick.AddListener(() =>
			{
				// Every field has its own bubble, so clicks on a field that is not the current
				// room are ignored.
				if (Global.view.room.curCat.id != m_catInfo.id)
					return;
				if (m_catInfo.state.isEvent)
				{
					var eventId = m_catInfo.state.eventId;
					var eventData = Global.data.eventz.First(eventId);
					if (eventData.type == EventType.Talk)
						Global.view.room.overlay.confirmTalk.DoConfirm(eventId);
					else
						Global.view.room.overlay.confirmWalk.DoConfirm(eventId);
				}
				else
				{
					if (m_catInfo.state.type == CatStateType.Hungry)
						Global.view.room.overlay.confirmSystemMsg.DoConfirm(LocalePreserveKey.CAT_HUNGRY);
					else if (m_catInfo.state.type == CatStateType.Sick)
						Global.view.room.overlay.confirmSystemMsg.DoConfirm(LocalePreserveKey.CAT_SICK);
				}
			});

			m_slideAnchor.parent.gameObject.AddComponent<NonDrawingGraphic>();
			var slider = m_slideAnchor.parent.gameObject.AddComponent<EventTrigger>();
			var entryEndDrag = new EventTrigger.TriggerEvent();
			// The delta is negated so that dragging right moves the camera toward lower room
			// indices.
			entryEndDrag.AddListener((eventData) =>
			{
				var ed = (PointerEventData)eventData;
				Global.view.room.MoveSlide(-ed.delta.x);
			});
			var triggerDrag = new EventTrigger.Entry
			{
				eventID = EventTriggerType.Drag,
				callback = entryEndDrag
			};
			slider.triggers.Add(triggerDrag);

			var entryEndDrag2 = new EventTrigger.TriggerEvent();
			entryEndDrag2.AddListener((eventData) =>
			{
				Global.view.room.EndSlide();
			});
			var triggerDrag2 = new EventTrigger.Entry
			{
				eventID = EventTriggerType.EndDrag,
				callback = entryEndDrag2
			};
			slider.triggers.Add(triggerDrag2);
		}

		public void SetCatInfo(CatInfo catInfo)
		{
			m_catInfo = catInfo;
			Refresh();
		}

		public void Refresh()
		{
			var catPositionz = new List<Transform>();

			var account = Global.account;
			var stateData = Global.data.catState;
			// itemSlotz is read at indices 0 to 11 in step with m_equipAnchorz; a null slot falls
			// back to the default prefab for that equipment type.
			var itemSlotz = account.inven.GetEquipz(m_catInfo.data.id);
			var curStateData = stateData.First(m_catInfo.state.type);
			for (int i = 0; i < 12; ++i)
			{
				var itemSlot = itemSlotz[i];
				var anchor = m_equipAnchorz[i];
				var refName = string.Empty;
				if (itemSlot != null)
					refName = itemSlot.data.refName;
				else
				{
					var equipType = (ItemEquipType)(i + 1);
					refName = Global.ViewUtil.GetDefaultEquip(equipType);
				}
				anchor.SetInstance(refName);
				var inst = anchor.inst;
				var childz = inst.transform.GetChildAll();
				// A child whose name contains the state's anchor text is a spot where the cat may
				// sit in this state; only the first such child of each piece counts.
				var child = childz.FirstOrDefault(p => p.name.Contains(curStateData.anchor));
				if (child != null)
					catPositionz.Add(child);
			}

			m_catAnchor.SetInstance(m_catInfo.data.refName);
			var instz = m_catAnchor.inst;

			var refSprite = curStateData.sprite;
			if (catPositionz.Count > 0)
			{
				// The seed picks a stable spot among the candidates: seed 7 with 3 candidates
				// gives index 1.
				var index = m_catInfo.state.posRandomSeed % catPositionz.Count;
				instz.transform.position = catPositionz[index].position;
			}
			else
			{
				instz.transform.position = defaultTf.position;
				// With no spot available, the cat stands at the default position, and the two
				// special states show the idle sprite instead.
				if (curStateData.id == CatStateType.Special1)
					refSprite = "idle";
				if (curStateData.id == CatStateType.Special2)
					refSprite = "idle";
			}

			var childz2 = instz.transform.GetChildAll();
			// Only the child named after the chosen sprite stays active; if no child matches,
			// every cat part is hidden.
			foreach (var catParts in childz2)
				catParts.gameObject.SetActive(catParts.name == refSprite);

			if (curStateData.bubble.IsExist())
			{
				bubbleTf.gameObject.SetActive(true);
				// Parenting to the cat with a zero anchored position puts the bubble on the cat.
				// The later move to the Event layer keeps that world position, because SetParent
				// keeps world position by default, while drawing the bubble above the furniture.
				bubbleTf.SetParent(instz.transform);
				bubbleTf.anchoredPosition = Vector2.zero;
				var bubbleImage = bubbleTf.GetComponent<Image>();
				bubbleImage.sprite = Loader.inst.GetSprite(curStateData.bubble);
			}
			else
				bubbleTf.gameObject.SetActive(false);

			bubbleTf.SetParent(m_eventAnchor.parent);
		}
	}
}
