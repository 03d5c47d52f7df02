using System;

/// <summary>
/// Conversions between plain int arrays and SafeInt arrays, callable as extensions
/// (numbers.ToSafeArray()), and the keys the safe values mask with. A null array converts to null.
/// </summary>
public static class SafeVariable
{
	public static SafeInt[] ToSafeArray(this int[] values)
	{
		if (values == null)
		{
			return null;
		}

		SafeInt[] safeValues = new SafeInt[values.Length];
		for (int i = 0; i < values.Length; i++)
		{
			safeValues[i].Value = values[i];
		}
		return safeValues;
	}

	public static int[] ToStandardArray(this SafeInt[] safeValues)
	{
		if (safeValues == null)
		{
			return null;
		}

		int[] values = new int[safeValues.Length];
		for (int i = 0; i < safeValues.Length; i++)
		{
			values[i] = safeValues[i].Value;
		}
		return values;
	}

	/// <summary>
	/// A fresh random mask key for SafeInt.
	/// </summary>
	internal static int NewKey()
	{
		return Random.Shared.Next(int.MinValue, int.MaxValue);
	}
}
