/*
 * Builds a tree of panel objects over a Unity scene by reflection. Each field marked with
 * WidgetAttribute is bound to the GameObject, Component, child panel or array found at the
 * attribute's path under the panel's own GameObject. ResetRoot comes first: it finds the root
 * GameObject and binds every field recursively. InitRoot then records each panel's child panels
 * and runs OnStart down the tree, and UpdateRoot runs OnUpdate the same way. ActionRecursive
 * follows only the child lists that InitRoot fills, so InitRoot must run before UpdateRoot.
 */
using UnityEngine;
using System;

using System.Reflection;
using System.Collections;
using System.Collections.Generic;

public abstract class PanelBase {
	private const BindingFlags FLAGS = 
		BindingFlags.Public | BindingFlags.NonPublic
			| BindingFlags.Instance | BindingFlags.GetField | BindingFlags.SetField;

	[SerializeField]
	private GameObject m_gameObject;
	/// <summary>
	/// Child panels collected by SetChildren. This stays null until InitRoot or ResizeArrayPanel
	/// has processed this panel.
	/// </summary>
	private List<PanelBase> m_children;

	protected PanelBase() {
	}

	public GameObject gameObject {
		get {
			return m_gameObject;
		}
		private set {
			m_gameObject = value;
		}
	}

	protected virtual void OnStart() {}

	protected virtual void OnOpened() {}

	protected virtual void OnUpdate() {}

	/// <summary>
	/// Activates the GameObject when there is one, then calls OnOpened even if there is none.
	/// </summary>
	public void Open() {
		var obj = gameObject;
		if (obj != null) {
			obj.SetActive(true);
		}
		OnOpened();
	}

	/// <summary>
	/// Only deactivates the GameObject; unlike Open, it calls no hook.
	/// </summary>
	public void Close() {
		var obj = gameObject;
		if (obj != null) {
			obj.SetActive(false);
		}
	}

	public static class Util {
		/// <summary>
		/// Inits the root fields.
		/// </summary>
		/// <param name="curPanel">Current panel.</param>
		public static void InitRoot(PanelBase curPanel) {
			// Children are recorded before the walk because ActionRecursive follows m_children.
			// OnStart runs on a parent before its children.
			SetChildren(curPanel);
			ActionRecursive(curPanel, p=>p.OnStart());
		}

		public static void UpdateRoot(PanelBase curPanel) {
			ActionRecursive(curPanel, p=>p.OnUpdate());
		}

		/// <summary>
		/// panelNameでreset
		/// </summary>
		/// <returns>The root fields.</returns>
		/// <param name="curPanel">Current object.</param>
		/// <param name="curPath">Current path.</param>
		public static void ResetRoot(PanelBase curPanel, string curPath) {
			// GameObject.Find returns only active objects; a miss leaves gameObject null.
			curPanel.gameObject = GameObject.Find(curPath);
			ResetRecursive(curPanel);
		}

		private static FieldInfo[] GetFields(Type curType) {
			List<FieldInfo> temp = new List<FieldInfo>();
			while (curType != null) {
				// DeclaredOnly on each level collects every class's own fields, including private
				// fields of base classes. Derived-class fields come first.
				FieldInfo[] infoz = curType.GetFields(FLAGS | BindingFlags.DeclaredOnly);
				temp.AddRange(infoz);
				curType = curType.BaseType;
			}
			return temp.ToArray();
		}

		/// <summary>
		/// 再帰的にリセットをかける
		/// </summary>
		/// <returns>The recursive.</returns>
		/// <param name="curPanel">Current panel.</param>
		public static void ResetRecursive(PanelBase curPanel) {
			var obj = curPanel.gameObject;
			Type type = curPanel.GetType();
			FieldInfo[] fieldz = GetFields(type);
			for(int i = 0; i < fieldz.Length; i++) {
				var field = fieldz[i];
				var temp = field.GetCustomAttributes(typeof(WidgetAttribute), false);
				if (temp.Length > 0) {
					var atr = temp[0] as WidgetAttribute;
					GameObject temp_obj;
					// A non-empty path is a Transform.Find path relative to this panel's object,
					// such as "Header/Title". An empty path binds the panel's own object.
					if (atr.path.IsExist()) {
						temp_obj = obj.FindObject(atr.path);
					} else {
						temp_obj = obj;
					}

					if (temp_obj != null) {
						// Array fields take one element per direct child of the found object, in
						// sibling order.
						if (field.FieldType.IsArray) {
							var childCount = temp_obj.transform.childCount;
							var objType = field.FieldType.GetElementType();
							ArrayList refArray = new ArrayList();
							if (objType.IsSubclassOf(typeof(PanelBase))) {
								// panelなら、子要素全てを追加する
								for(int j = 0; j < childCount; j++) {
									// Each child gets a new panel of the element type, which needs
									// a parameterless constructor, and that panel is bound
									// recursively.
									PanelBase panel = Activator.CreateInstance(objType) as PanelBase;
									Transform child = temp_obj.transform.GetChild(j);
									panel.gameObject = child.gameObject;
									PanelBase.Util.ResetRecursive(panel);
									refArray.Add(panel);
								}
							} else if (objType.IsSubclassOf(typeof(Component))) {
								// ComponentならgetComponentしたやつだけ追加する
								for(int j = 0; j < childCount; j++) {
									// Children without the component are skipped. For example, 4
									// children of which 3 hold an Image give an array of length 3.
									var child = temp_obj.transform.GetChild(j);
									var refObj = child.GetComponent(objType);
									if (refObj != null) {
										refArray.Add(refObj);
									}
								}
							} else if (objType.Equals(typeof(GameObject))) {
								for(int j = 0; j < childCount; j++) {
									Transform child = temp_obj.transform.GetChild(j);
									var refObj = child.gameObject;
									refArray.Add(refObj);
								}
							} else {
								// ここには来ない
								UnityEngine.Debug.LogWarning(objType);
							}
							// The ArrayList is copied into an array of the element type so that it
							// can be assigned to the field's declared type.
							var ary = Array.CreateInstance(objType, refArray.Count);
							for (int j = 0; j < refArray.Count; j++) {
								ary.SetValue(refArray[j], j);
							}
							field.SetValue(curPanel, ary);
						} else if (field.FieldType.IsSubclassOf(typeof(PanelBase))) {
							// partialクラス有りき
							PanelBase value = (PanelBase)field.GetValue(curPanel);
							value.gameObject = temp_obj;
							PanelBase.Util.ResetRecursive(value);
						} else if(field.FieldType.IsSubclassOf(typeof(Component))) {
							var refObj = temp_obj.GetComponent(field.FieldType);
							field.SetValue(curPanel, refObj);
						} else if(field.FieldType.Equals(typeof(GameObject))) {
							field.SetValue(curPanel, temp_obj);
						} else {
							// ここには来ない
							UnityEngine.Debug.LogWarning(field.FieldType);
						}
					} else {
						// null代入
						field.SetValue(curPanel, null);
					}
				}
			}
		}

		/// <summary>
		/// Makes the first size entries of a panel array visible. Shrinking only closes the extra
		/// panels and leaves them in the array. Growing clones the first panel's GameObject, so the
		/// array needs at least one element. For example, 3 panels with size 5 get two clones, each
		/// bound, given children and started, and then all 5 are opened. With size 1 on 3 panels,
		/// panels 1 and 2 are closed and panel 0 is opened, and the array still holds 3.
		/// </summary>
		public static void ResizeArrayPanel<T>(ref T[] panelz, int size) where T : PanelBase, new() {
			if (panelz.Length > size) {
				// 縮小
				for (int i = size; i < panelz.Length; i++) {
					T panel = panelz[i];
					panel.Close();
				}
			} else if (panelz.Length < size) {
				// 拡大
				T refObj = panelz[0];
				T[] panels = new T[size];
				for(int i = 0; i < panelz.Length; i++) {
					panels[i] = panelz[i];
				}
				for (int i = panelz.Length; i < size; i++) {
					var refTran = refObj.gameObject.transform;
					var newObj = UnityEngine.Object.Instantiate(refTran.gameObject);
					Transform newTran = newObj.transform;
					// Each clone is placed last under the template's parent, with the template's
					// scale and local position.
					newTran.SetParent(refTran.parent);
					newTran.SetAsLastSibling();
					newTran.localScale = refTran.localScale;
					newTran.localPosition = refTran.localPosition;
					T panel = new T();
					panel.gameObject = newObj;
					Util.ResetRecursive(panel);
					SetChildren(panel);
					ActionRecursive(panel, p=>p.OnStart());
					panels[i] = panel;
				}
				panelz = panels;
			}
			for (int i = 0; i < size; i++) {
				T panel = panelz[i];
				panel.Open();
			}
		}

		/// <summary>
		/// Builds m_children from Widget-marked fields that hold panels or panel arrays. It
		/// recurses first, so every nested panel gets its own list. Array fields must be non-null
		/// here; ResetRecursive fills them.
		/// </summary>
		private static void SetChildren(PanelBase curPanel) {
			Type type = curPanel.GetType();
			FieldInfo[] fieldz = GetFields(type);
			List<PanelBase> children = new List<PanelBase>();
			foreach(var field in fieldz) {
				var temp = field.GetCustomAttributes(typeof(WidgetAttribute), false);
				if (temp.Length == 0) {
					continue;
				}

				if (field.FieldType.IsArray) {
					var array = field.GetValue(curPanel) as Array;
					Type objType = field.FieldType.GetElementType();
					if (objType.IsSubclassOf(typeof(PanelBase))) {
						for (int i = 0; i < array.Length; i++) {
							var panel = array.GetValue(i) as PanelBase;
							PanelBase.Util.SetChildren(panel);
							children.Add(panel);
						}
					}
				} else if(field.FieldType.IsSubclassOf(typeof(PanelBase))) {
					PanelBase value = (PanelBase)field.GetValue(curPanel);
					PanelBase.Util.SetChildren(value);
					children.Add(value);
				}
			}
			curPanel.m_children = children;
		}

		/// <summary>
		/// Pre-order walk: the panel itself first, then each recorded child in order.
		/// </summary>
		private static void ActionRecursive(PanelBase curPanel, Action<PanelBase> action) {
			action(curPanel);
			for(int i = 0; i < curPanel.m_children.Count; i++) {
				PanelBase child = curPanel.m_children[i];
				ActionRecursive(child, action);
			}
		}
	}
}
