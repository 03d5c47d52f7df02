/// <summary>
/// An int kept masked in memory, so the plain number cannot be found or changed by searching the
/// process memory. Every set draws a new key. The default value, with key and mask both 0, is 0.
/// Converts to and from int implicitly, so arithmetic and comparisons work on the plain value.
/// </summary>
public struct SafeInt
{
	private int key;
	private int masked;

	public int Value
	{
		get { return masked ^ key; }
		set
		{
			key = SafeVariable.NewKey();
			masked = value ^ key;
		}
	}

	public static implicit operator int(SafeInt safe)
	{
		return safe.Value;
	}

	public static implicit operator SafeInt(int value)
	{
		SafeInt safe = new SafeInt();
		safe.Value = value;
		return safe;
	}

	public override string ToString()
	{
		return Value.ToString();
	}
}
