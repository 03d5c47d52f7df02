using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

/// <summary>
/// The hashes of what the player has accomplished: earned achievements and completed challenges.
/// Stored under "ACHIEVEMENTS" in the local file and synched like the licenses: big-endian ints,
/// the layout version, the file and synch versions, then the achieved hashes.
/// </summary>
public class AchievementStatistics
{
	public static bool hasChanged = false;

	public const string fileName = "ACHIEVEMENTS";
	private const int CurrentGameVersion = 1;

	private int fileVersion;
	private int synchVersion;

	public int FileVersion
	{
		get { return fileVersion; }
	}
	public int SynchVersion
	{
		get { return synchVersion; }
	}

	/// <summary>
	/// Stamps the file with the current time; Synch later copies it to synchVersion, so the two
	/// differ while local grants are unsynched.
	/// </summary>
	public void BumpVersion()
	{
		fileVersion = Unix.GetCurrent();
	}

	public void Synch()
	{
		synchVersion = fileVersion;
		hasChanged = false;
	}

	private int gameVersion = CurrentGameVersion;
	private List<int> achieved = new List<int>();

#region Accessors
	public bool IsAchieved(int hash)
	{
		return achieved.Contains(hash);
	}

	/// <summary>
	/// A hash already achieved changes nothing.
	/// </summary>
	public void GrantAchievement(int hash)
	{
		if (achieved.Contains(hash))
			return;

		achieved.Add(hash);
		AchievementStatistics.hasChanged = true;
	}
#endregion

#region Storage
	/// <summary>
	/// Returns false when nothing is stored or its version is unknown.
	/// </summary>
	public bool Load()
	{
		byte[] data = LocalFile.GetData(AchievementStatistics.fileName);
		if (data == null)
			return false;

		using (BinaryReader reader = new BinaryReader(new MemoryStream(data)))
			return Decode(reader);
	}

	public void Save()
	{
		using (BinaryWriter writer = new BinaryWriter(new MemoryStream()))
		{
			Encode(writer);

			LocalFile.SetData(AchievementStatistics.fileName, ((MemoryStream) writer.BaseStream).ToArray());
		}
	}
#endregion

	private void Clear()
	{
		fileVersion = 0;
		// -1 keeps a cleared file from matching fileVersion 0, so it never counts as synched.
		synchVersion = -1;
		gameVersion = CurrentGameVersion;
		achieved.Clear();
	}

#region Encoding
	public void Encode(BinaryWriter writer)
	{
		writer.Write(ToNetworkOrder(CurrentGameVersion));
		writer.Write(ToNetworkOrder(fileVersion));
		writer.Write(ToNetworkOrder(synchVersion));

		writer.Write(ToNetworkOrder(achieved.Count));
		for (int i = 0; i < achieved.Count; i++)
			writer.Write(ToNetworkOrder(achieved[i]));
	}

	/// <summary>
	/// Clear runs first, so an unknown version returns false with nothing achieved.
	/// </summary>
	public bool Decode(BinaryReader reader)
	{
		Clear();
		gameVersion = FromNetworkOrder(reader.ReadInt32());
		fileVersion = FromNetworkOrder(reader.ReadInt32());
		synchVersion = FromNetworkOrder(reader.ReadInt32());

		if (gameVersion != CurrentGameVersion)
			return false;

		int count = FromNetworkOrder(reader.ReadInt32());
		for (int i = 0; i < count; i++)
			achieved.Add(FromNetworkOrder(reader.ReadInt32()));

		return true;
	}
#endregion

	private int ToNetworkOrder(int value) { return IPAddress.HostToNetworkOrder(value); }
	private int FromNetworkOrder(int value) { return IPAddress.NetworkToHostOrder(value); }
}
