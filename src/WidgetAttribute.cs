/*
 * Marks fields for PanelBase binding; an empty path means the panel's own object.
 */
using System;

public class WidgetAttribute : Attribute {
	public readonly string path;

	public WidgetAttribute() {
		path = string.Empty;
	}

	public WidgetAttribute(string path) {
		this.path = path;
	}
}
