/*
 * Adds pointer callbacks to a Unity EventTrigger. Each public method wraps the action and any
 * fixed arguments in a BaseEventData listener and passes it to AddPointerTriggerAtEventless. That
 * method appends a new Entry for the event type, so repeated calls add separate entries and every
 * one fires.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

public static class ExtensionOfUI {
	public static void AddClickTrigger(this EventTrigger trigger, Action action) {
		trigger.AddPointerTriggerAtEventless(EventTriggerType.PointerClick,
			(BaseEventData e) => action());
	}

	/// <summary>
	/// The arguments are captured when the trigger is added, not read at click time.
	/// </summary>
	public static void AddClickTrigger<T>(this EventTrigger trigger, Action<T> action, T arg) {
		trigger.AddPointerTriggerAtEventless(EventTriggerType.PointerClick,
			(BaseEventData e) => action(arg));
	}

	public static void AddClickTrigger<T1, T2>(this EventTrigger trigger, Action<T1, T2> action, T1 arg1, T2 arg2) {
		trigger.AddPointerTriggerAtEventless(EventTriggerType.PointerClick,
			(BaseEventData e) => action(arg1, arg2));
	}

	/// <summary>
	/// PointerUp handlers receive the delta of the PointerEventData. The cast assumes the event
	/// data is pointer data.
	/// </summary>
	public static void AddUpTrigger(this EventTrigger trigger, Action<Vector2> action) {
		trigger.AddPointerTriggerAtEventless(EventTriggerType.PointerUp,
			(BaseEventData e) => action(((PointerEventData)e).delta));
	}

	public static void AddUpTrigger<T>(this EventTrigger trigger, Action<Vector2, T> action, T arg) {
		trigger.AddPointerTriggerAtEventless(EventTriggerType.PointerUp,
			(BaseEventData e) => action(((PointerEventData)e).delta, arg));
	}

	public static void AddUpTrigger<T1, T2>(this EventTrigger trigger, Action<Vector2, T1, T2> action, T1 arg1, T2 arg2) {
		trigger.AddPointerTriggerAtEventless(EventTriggerType.PointerUp,
			(BaseEventData e) => action(((PointerEventData)e).delta, arg1, arg2));
	}

	/// <summary>
	/// 引数なしで追加できるやつ.
	/// </summary>
	/// <param name="trigger">The trigger.</param>
	/// <param name="triggerType">Trigger type.</param>
	/// <param name="action">Action.</param>
	static void AddPointerTriggerAtEventless(this EventTrigger trigger, EventTriggerType triggerType,
		Action<Vector2> action) {
		// Variant taking a Vector2 action, which is handed the pointer delta in the same way as
		// the Up triggers.
		var trigger_event = new EventTrigger.TriggerEvent();
		trigger_event.AddListener(e => action(((PointerEventData)e).delta));
		var event_trigger = new EventTrigger.Entry();
		event_trigger.eventID = triggerType;
		event_trigger.callback = trigger_event;
		trigger.triggers.Add(event_trigger);
	}

	/// <summary>
	/// Builds one Entry with its own TriggerEvent and appends it to the trigger's list.
	/// </summary>
	static void AddPointerTriggerAtEventless(this EventTrigger trigger, EventTriggerType triggerType,
		UnityEngine.Events.UnityAction<BaseEventData> action) {
		var trigger_event = new EventTrigger.TriggerEvent();
		trigger_event.AddListener(action);
		var event_trigger = new EventTrigger.Entry();
		event_trigger.eventID = triggerType;
		event_trigger.callback = trigger_event;
		trigger.triggers.Add(event_trigger);
	}
}
