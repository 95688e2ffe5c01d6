/// <summary>
/// Value extension.
/// </summary>
public static class ValueExtension {
	/// <summary>
	/// Gets the safe divide.
	/// </summary>
	/// <returns>The safe divide.</returns>
	/// <param name="val">Value.</param>
	/// <param name="divideVal">Divide value.</param>
	public static int GetSafeDivide(this int val, int divideVal) {
		// A zero divisor yields 0 instead of throwing. Int division truncates toward zero, so -7 /
		// 2 is -3.
		if (divideVal == 0) {
			return 0;
		}
		return val / divideVal;
	}

	/// <summary>
	/// Gets the safe remainder.
	/// </summary>
	/// <returns>The safe remainder.</returns>
	/// <param name="val">Value.</param>
	/// <param name="divideVal">Divide value.</param>
	public static int GetSafeRemainder(this int val, int divideVal) {
		// The result takes the sign of val, so -7 % 3 is -1.
		if (divideVal == 0) {
			return 0;
		}
		return val % divideVal;
	}
}
