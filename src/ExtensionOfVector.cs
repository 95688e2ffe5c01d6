/*
 * Small conversions: Vector2 to Vector3 with z set to zero, a vector's Atan2 angle in radians, and
 * boolean exclusive or.
 */
using UnityEngine;

public static class ExtensionOfVector {
	public static Vector3 ToVector3(this Vector2 org) {
		return new Vector3(org.x, org.y, 0.0f);
	}

	public static float ToRad(this Vector2 org) {
		var ts = (float)System.Math.Atan2(org.y, org.x);
		return ts;
	}

	public static bool CalcXOR(this bool a, bool b) {
		return (a != b);
	}
}
