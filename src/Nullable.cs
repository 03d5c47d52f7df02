/*
 * Lets subclass instances be tested in conditions, true when non-null.
 */
using System;
 
public class Nullable
{
	public static implicit operator bool(Nullable o)
	{
		return (o != null);
	}
}
