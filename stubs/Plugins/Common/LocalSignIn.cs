// Part of the stand-ins for the sign-in SDKs (Facebook, Google Play Games): the one local user they sign
// in. Its name is the setting GAME_SIGNIN_USER (default "Player"); its id is made from the name.
using System;
using System.Text;

internal static class LocalSignIn
{
	internal static string Name()
	{
		string name = Environment.GetEnvironmentVariable("GAME_SIGNIN_USER");
		return string.IsNullOrEmpty(name) ? "Player" : name;
	}

	// A numeric id, the same for the same name (64-bit FNV-1a of the name's UTF-8 bytes).
	internal static string Id(string name)
	{
		ulong hash = 14695981039346656037UL;
		foreach (byte b in Encoding.UTF8.GetBytes(name))
		{
			hash = (hash ^ b) * 1099511628211UL;
		}
		return hash.ToString();
	}
}
