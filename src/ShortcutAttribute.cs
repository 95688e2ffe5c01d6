/*
 * A Unity PropertyAttribute carrying a key string and a show-content flag for whatever drawer
 * reads it.
 */
using UnityEngine;

public class ShortcutAttribute : UnityEngine.PropertyAttribute {
	public readonly string key = string.Empty;
	public readonly bool isShowContent = true;

	public ShortcutAttribute(string key, bool isShowContent) {
		this.key = key;
		this.isShowContent = isShowContent;
	}
}
