using System;

/// <summary>
/// A double kept masked in memory: its bits are stored XORed with a key that every set draws
/// anew. A new SafeDouble holds 0.
/// </summary>
public class SafeDouble
{
	private long key;
	private long masked;

	public double Value
	{
		get { return BitConverter.Int64BitsToDouble(masked ^ key); }
		set
		{
			key = Random.Shared.NextInt64();
			masked = BitConverter.DoubleToInt64Bits(value) ^ key;
		}
	}
}
