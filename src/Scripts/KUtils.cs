using System.Globalization;

/// <summary>
/// Small helpers on strings and bits.
/// </summary>
public static class KUtils {

	public static bool IsNullOrEmpty(this string value)
	{
		return string.IsNullOrEmpty(value);
	}

	public static bool IsNullOrWhiteSpace(string value)
	{
		return string.IsNullOrWhiteSpace(value);
	}

	/// <summary>The number in value, 0 if it holds none (or is null).</summary>
	public static int ToInt(this string value)
	{
		int result;
		int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
		return result;
	}

	public static float ToFloat(this string value)
	{
		float result;
		float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result);
		return result;
	}

	public static void SetBit(int value, int bit, bool on, out int result)
	{
		result = on ? value | (1 << bit) : value & ~(1 << bit);
	}
}
