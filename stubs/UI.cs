// Stand-in for UnityEngine.UI: the controls keep their values and raise their events as Unity's do (a Toggle
// raises onValueChanged only when isOn changes and switches the others of its group off; an InputField raises
// onValueChanged when its text changes). Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class VertexHelper
	{
		public void Clear() { }
	}

	public abstract class Graphic : MonoBehaviour
	{
		/// <summary>
		/// Both calls do nothing here; in Unity they queue the graphic for a material or mesh
		/// rebuild.
		/// </summary>
		[SerializeField] Color m_Color = Color.white;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }

		public virtual void SetMaterialDirty() { }

		public virtual void SetVerticesDirty() { }

		protected virtual void OnPopulateMesh(VertexHelper vh) { }
	}

	public class Text : Graphic
	{
		[SerializeField] string m_Text = string.Empty;
		[SerializeField] Font m_Font;

		/// <summary>
		/// A null text stays null here, whereas Unity's Text stores an empty string instead.
		/// </summary>
		public virtual string text { get { return m_Text; } set { m_Text = value; } }

		public Font font { get { return m_Font; } set { m_Font = value; } }
	}

	public class Image : Graphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }

		[SerializeField] Sprite m_Sprite;
		[SerializeField] float m_FillAmount = 1f;
		[SerializeField] Type m_Type;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }

		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }

		public Type type { get { return m_Type; } set { m_Type = value; } }

		/// <summary>
		/// Does nothing here; Unity resizes the RectTransform to the sprite's size.
		/// </summary>
		public void SetNativeSize() { }
	}

	public class Selectable : MonoBehaviour
	{
		[SerializeField] bool m_Interactable = true;

		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
	}

	public class Button : Selectable
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
	}

	public class Toggle : Selectable
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		[SerializeField] bool m_IsOn;
		[SerializeField] ToggleGroup m_Group;

		public ToggleEvent onValueChanged = new ToggleEvent();

		public ToggleGroup group
		{
			get { return m_Group; }
			set
			{
				if (m_Group != null)
					m_Group.m_toggles.Remove(this);
				m_Group = value;
				Join();
			}
		}

		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				// Switching off a group's only lit toggle is allowed here; Unity's group keeps it
				// on unless allowSwitchOff is set.
				if (m_IsOn == value)
					return;
				m_IsOn = value;
				if (value && m_Group != null)
				{
					Join();
					m_Group.NotifyToggleOn(this);
				}
				onValueChanged.Invoke(value);
			}
		}

		void OnEnable()
		{
			Join();
		}

		void Join()
		{
			if (m_Group != null && !m_Group.m_toggles.Contains(this))
				m_Group.m_toggles.Add(this);
		}
	}

	public class ToggleGroup : MonoBehaviour
	{
		[NonSerialized] internal readonly List<Toggle> m_toggles = new List<Toggle>();

		internal void NotifyToggleOn(Toggle toggle)
		{
			foreach (var other in m_toggles.ToArray())
			{
				if (other != toggle)
					other.isOn = false;
			}
		}

		public void SetAllTogglesOff()
		{
			foreach (var toggle in m_toggles.ToArray())
				toggle.isOn = false;
		}
	}

	public class InputField : Selectable
	{
		[Serializable]
		public class OnChangeEvent : UnityEvent<string> { }

		[SerializeField] string m_Text = string.Empty;

		public OnChangeEvent onValueChanged = new OnChangeEvent();

		public string text
		{
			get { return m_Text; }
			set
			{
				value = value ?? string.Empty;
				if (m_Text == value)
					return;
				m_Text = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class Scrollbar : Selectable
	{
		[SerializeField] float m_Value;

		public float value { get { return m_Value; } set { m_Value = Mathf.Clamp01(value); } }
	}

	public class ScrollRect : MonoBehaviour
	{
		[SerializeField] Scrollbar m_VerticalScrollbar;

		public Scrollbar verticalScrollbar { get { return m_VerticalScrollbar; } set { m_VerticalScrollbar = value; } }
	}
}
