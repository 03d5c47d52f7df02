/*
 * Bit helpers for int masks: they test whether all or any flag bits are set, set or clear bits,
 * and print masks in padded binary to debug layer masks.
 */
using System.Text;
using UnityEngine;

public static class MaskUtil
{
	public static bool allSet( int mask, int flag )
	{
		return ( mask & flag ) == flag;
	}
	public static bool oneSet( int mask, int flag )
	{
		return ( mask & flag ) != 0;
	}
	public static void set( ref int mask, int flag )
	{
		mask = mask | flag;
	}
	public static void unset( ref int mask, int flag )
	{
		mask = mask & ~flag;
	}
	/// <summary>
	/// Bits are appended lowest first, then reversed and padded to whole bytes plus one spare: 5
	/// gives "0b00000101" and 255 gives "0b0000000011111111". Zero or negative input gives
	/// "0b00000000".
	/// </summary>
	public static string ToBinaryString( int number )
	{
		StringBuilder result = new StringBuilder( 16 );
		for ( ; number > 0; number >>= 1 )
		{
			result.Append( number&1 );
		}
		string str1 = result.ToString();
		int i = result.Length - 1;
		for ( int j = i; j >= 0; --j )
		{
			result[i-j] = str1[j];
		}
		string str = result.ToString();
		int num = str.Length / 8;
		return "0b" + str.PadLeft( 8 + num*8, '0' );
	}
	public static void debugFlags( string name, LayerMask mask, int start, int iterations )
	{
		start = Mathf.Max( 1, start );

		Debug.LogError( name+": "+ToBinaryString( mask )+"(M)ask, (F)lag, (R)esult:" );
		int flag = start;
		for ( int i = 0, n = iterations; i < n; ++i )
		{
			Debug.LogError( LayerMask.LayerToName( highestSet( flag ) )+
				", F: "+ToBinaryString( flag )
				+", R: "+ToBinaryString( mask & flag )
				+", Set: "+oneSet( mask, flag )
			);
			flag <<= 1;
		}
	}
	/// <summary>
	/// Copies the top bit into every lower bit, then subtracts the shifted copy so only the top bit
	/// remains: 10 (1010) becomes 15, and 15 - 7 = 8.
	/// </summary>
	public static int highestSet( int mask )
	{
		mask |= mask >> 1;
		mask |= mask >> 2;
		mask |= mask >> 4;
		mask |= mask >> 8;
		mask |= mask >> 16;
		return mask - ( mask >> 1 );
    }
}
