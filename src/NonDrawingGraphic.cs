using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Non drawing graphic.
/// </summary>
public class NonDrawingGraphic : Graphic {
	/// <summary>
	/// Sets the material dirty.
	/// </summary>
	public override void SetMaterialDirty() {return;}

	/// <summary>
	/// Sets the vertices dirty.
	/// </summary>
	public override void SetVerticesDirty() {return;}

	/// <summary>
	/// Raises the populate mesh event.
	/// </summary>
	/// <param name="vh">Vh.</param>
	protected override void OnPopulateMesh(VertexHelper vh) { vh.Clear(); }
}
