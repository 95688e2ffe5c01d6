// Stand-in for UnityEngine.Events (UnityAction, UnityEvent) and UnityEngine.EventSystems (event data and the
// EventTrigger component). Only runtime listeners exist; the host fires the trigger entries.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public abstract class UnityEventBase
	{
		public abstract void RemoveAllListeners();
	}

	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> m_calls = new List<UnityAction>();

		public void AddListener(UnityAction call) { m_calls.Add(call); }

		public override void RemoveAllListeners() { m_calls.Clear(); }

		public void Invoke()
		{
			foreach (var call in m_calls.ToArray())
				call();
		}
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> m_calls = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { m_calls.Add(call); }

		public override void RemoveAllListeners() { m_calls.Clear(); }

		public void Invoke(T0 arg0)
		{
			foreach (var call in m_calls.ToArray())
				call(arg0);
		}
	}
}

namespace UnityEngine.EventSystems
{
	/// <summary>
	/// Only four of Unity's trigger types exist here, at Unity's numbers.
	/// </summary>
	public enum EventTriggerType { PointerUp = 3, PointerClick = 4, Drag = 5, EndDrag = 14 }

	public class BaseEventData { }

	public class PointerEventData : BaseEventData
	{
		public Vector2 delta { get; set; }
	}

	public class EventTrigger : MonoBehaviour
	{
		[Serializable]
		public class TriggerEvent : Events.UnityEvent<BaseEventData> { }

		[Serializable]
		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}

		[NonSerialized] List<Entry> m_Delegates = new List<Entry>();

		/// <summary>
		/// Unlike Unity, whose getter swaps a null list for a new empty one, this getter returns
		/// null once triggers is set to null.
		/// </summary>
		public List<Entry> triggers { get { return m_Delegates; } set { m_Delegates = value; } }
	}
}
