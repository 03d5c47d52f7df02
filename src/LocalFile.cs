using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// The local save: named byte blobs kept in memory and written together, encrypted, to one file
/// under Application.persistentDataPath. SetData changes only memory until Save writes the file.
/// The first GetData, SetData or Save reads the file if Load has not, so nothing saved earlier is
/// lost by a save that comes before the first load.
/// </summary>
public static class LocalFile
{
	private const string FileName = "localdata.bin";
	private const string HighscoreKey = "HIGHSCORES";

	// The game's own key for its local files, used by the save file and ScheduledNotifications.
	private static readonly byte[] Key = SHA256.HashData(Encoding.UTF8.GetBytes("LocalFile: the player's own progress"));
	private static readonly byte[] IV = MD5.HashData(Encoding.UTF8.GetBytes("LocalFile: iv"));

	private static Dictionary<string, byte[]> data = new Dictionary<string, byte[]>();
	private static bool isLoaded = false;

	private static string FilePath
	{
		get { return Application.persistentDataPath + "/" + FileName; }
	}

	/// <summary>
	/// The blob stored under key, or null when there is none.
	/// </summary>
	public static byte[] GetData(string key)
	{
		LoadOnce();
		byte[] bytes;
		return data.TryGetValue(key, out bytes) ? bytes : null;
	}

	public static void SetData(string key, byte[] bytes)
	{
		LoadOnce();
		data[key] = bytes;
	}

	/// <summary>
	/// Replaces the blobs in memory with those in the file. A missing file loads as empty; a file
	/// that cannot be read also leaves memory empty and returns false.
	/// </summary>
	public static bool Load()
	{
		data.Clear();
		isLoaded = true;
		if (!File.Exists(FilePath))
		{
			return true;
		}

		try
		{
			using (FileStream file = new FileStream(FilePath, FileMode.Open))
			using (BinaryReader reader = new BinaryReader(DecryptStream(file)))
			{
				int count = reader.ReadInt32();
				for (int i = 0; i < count; i++)
				{
					string key = reader.ReadString();
					int length = reader.ReadInt32();
					data[key] = reader.ReadBytes(length);
				}
			}
			return true;
		}
		catch (Exception)
		{
			data.Clear();
			return false;
		}
	}

	/// <summary>
	/// Writes every blob to the file, replacing what it held. Layout before encryption: the count,
	/// then per blob its key, its length and its bytes.
	/// </summary>
	public static void Save()
	{
		LoadOnce();
		using (FileStream file = new FileStream(FilePath, FileMode.Create))
		using (BinaryWriter writer = new BinaryWriter(EncryptStream(file)))
		{
			writer.Write(data.Count);
			foreach (KeyValuePair<string, byte[]> entry in data)
			{
				writer.Write(entry.Key);
				writer.Write(entry.Value.Length);
				writer.Write(entry.Value);
			}
		}
	}

	/// <summary>
	/// Forgets every blob and deletes the file, so the next Load finds nothing of the previous user.
	/// </summary>
	public static void ClearLocalData()
	{
		data.Clear();
		isLoaded = true;
		if (File.Exists(FilePath))
		{
			File.Delete(FilePath);
		}
	}

	/// <summary>
	/// Wraps a stream being written: what is written through the result is stored encrypted.
	/// Closing the result finishes the encryption and closes the stream.
	/// </summary>
	public static Stream EncryptStream(Stream stream)
	{
		return new CryptoStream(stream, Aes.Create().CreateEncryptor(Key, IV), CryptoStreamMode.Write);
	}

	/// <summary>
	/// Wraps a stream written by EncryptStream: what is read through the result is decrypted.
	/// </summary>
	public static Stream DecryptStream(Stream stream)
	{
		return new CryptoStream(stream, Aes.Create().CreateDecryptor(Key, IV), CryptoStreamMode.Read);
	}

	/// <summary>
	/// Fills the list with the saved local highscores; leaves it as it is when none are saved.
	/// </summary>
	public static void LoadLocalHighscore(ref List<HighscoreHandler.HighscoreLocalData> highscores)
	{
		byte[] bytes = GetData(HighscoreKey);
		if (bytes == null)
		{
			return;
		}

		using (BinaryReader reader = new BinaryReader(new MemoryStream(bytes)))
		{
			highscores.Clear();
			int count = reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				int leaderboardID = reader.ReadInt32();
				int score = reader.ReadInt32();
				int wave = reader.ReadInt32();
				int playerLevel = reader.ReadInt32();
				int revives = reader.ReadInt32();
				bool dirty = reader.ReadBoolean();
				highscores.Add(new HighscoreHandler.HighscoreLocalData(leaderboardID, score, wave, playerLevel, revives, dirty));
			}
		}
	}

	/// <summary>
	/// Stores the list, dirty flags included, and saves the file.
	/// </summary>
	public static void saveLocalHighscore(ref List<HighscoreHandler.HighscoreLocalData> highscores)
	{
		using (BinaryWriter writer = new BinaryWriter(new MemoryStream()))
		{
			writer.Write(highscores.Count);
			foreach (HighscoreHandler.HighscoreLocalData highscore in highscores)
			{
				writer.Write(highscore.leaderboardID);
				writer.Write(highscore.score);
				writer.Write(highscore.wave);
				writer.Write(highscore.playerLevel);
				writer.Write(highscore.revives);
				writer.Write(highscore.dirty);
			}
			SetData(HighscoreKey, ((MemoryStream)writer.BaseStream).ToArray());
		}
		Save();
	}

	private static void LoadOnce()
	{
		if (!isLoaded)
		{
			Load();
		}
	}
}
