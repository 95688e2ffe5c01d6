/*
 * Serializable integer 2D vector with component-wise equality and "(x,y)" text form.
 */
using System;

/// <summary>
/// 2単工整数型のベクトル.
/// </summary>
[Serializable]
public struct Vector2i {
	public int x;
	public int y;

	public Vector2i(int x, int y) {
		this.x = x;
		this.y = y;
	}

	public static bool operator == (Vector2i a, Vector2i b) {
		return a.x == b.x && a.y == b.y;
	}

	public static bool operator != (Vector2i a, Vector2i b) {
		return !(a == b);
	}

	/// <summary>
	/// Defers to ValueType, which compares x and y by value, matching ==.
	/// </summary>
	public override bool Equals(object obj) {
		return base.Equals(obj);
	}

	public override int GetHashCode() {
		return base.GetHashCode();
	}

	public override string ToString() {
		return string.Format("({0},{1})", x, y);
	}

	public static readonly Vector2i zero = new Vector2i(0, 0);
}
