/*
 * Keeps one saved snapshot of the current run (level, difficulty, wave, health, ammo and encoded
 * session statistics) in a local file named GameState. OnWave refreshes a single shared instance
 * and writes it out. Load reads the file once per process into that instance, and
 * HasPreviousSession reports whether it held a session. The static getters then read from that
 * instance, and Clear overwrites the file with an empty record. The validity flag is static, so
 * every instance encodes and decodes against the same flag.
 */
using System.IO;
using UnityEngine;


public class GameSessionBackup : NetworkBlobb
{
    /// <summary>
    /// Written first in every record; Decode ignores a record whose version differs, so changing
    /// the field layout needs a new number here.
    /// </summary>
    private const int CurrentGameVersion = 3;
    private const string FileName = "GameState";

    private int difficulty;
    private int level;
    private int wave;
    private int health;
    private int[] ammunition;
    private byte[] gamestats;

    /// <summary>
    /// Shared by all instances; Encode writes the payload only when it is true, and
    /// HasPreviousSession returns it.
    /// </summary>
    private static bool hasValidData;
    private static bool isInitialized;

    public GameSessionBackup()
    {
    }

    /// <summary>
    /// Created lazily by OnWave or Load; Clear and the getters use it without a null check, so one
    /// of those must run first.
    /// </summary>
    private static GameSessionBackup backup = null;

    public override void Decode(BinaryReader reader)
    {
        // On a mismatch nothing is read, so the flag keeps whatever Load set (false), and an old
        // save counts as no session.
        int version = reader.ReadInt32();
        if (version != CurrentGameVersion)
        {
            return;
        }
        hasValidData = reader.ReadBoolean();
        if (hasValidData)
        {
            level = reader.ReadInt32();
            difficulty = reader.ReadInt32();
            wave = reader.ReadInt32();
            health = reader.ReadInt32();
            ammunition = ReadArray(reader);
            // The statistics are a length-prefixed byte block, matching the Length-then-bytes pair
            // that Encode writes.
            int statsCount = reader.ReadInt32();
            gamestats = reader.ReadBytes(statsCount);
        }
    }
    /// <summary>
    /// Field order must stay identical to Decode: version, flag, level, difficulty, wave, health,
    /// ammo array, stats length, stats bytes.
    /// </summary>
    public override void Encode(BinaryWriter writer)
    {
        writer.Write(CurrentGameVersion);
        writer.Write(hasValidData);
        if (hasValidData)
        {
            writer.Write(level);
            writer.Write(difficulty);
            writer.Write(wave);
            writer.Write(health);
            WriteArray(writer, ammunition);
            writer.Write(gamestats.Length);
            writer.Write(gamestats);
        }
    }

    public static void OnWave(LevelID level, DifficultyValue difficulty, int wave, int health, int[] categoryAmmo, GameStatistics.Counters sessionStats)
    {
        if (backup == null)
        {
            backup = new GameSessionBackup();
        }
        // Set before encoding so the written record includes the payload rather than only the
        // version and a false flag.
        hasValidData = true;
        backup.onWave(level, difficulty, wave, health, categoryAmmo, sessionStats);
        byte[] saveData = backup.GetByteArray();
        // Stores the bytes only; unlike Clear, no LocalFile.Save call follows here.
        LocalFile.SetData(FileName, saveData);
    }
    public void onWave(LevelID level, DifficultyValue difficulty, int wave, int health, int[] categoryAmmo, GameStatistics.Counters sessionStats)
    {
        this.level = (int)level;
        this.difficulty = (int)difficulty;
        this.wave = wave;
        this.health = health;
        ammunition = categoryAmmo;
        using (BinaryWriter writer = new BinaryWriter(new MemoryStream()))
        {
            sessionStats.Encode(writer);
            gamestats = ((MemoryStream)writer.BaseStream).ToArray();
        }
    }

    public static void Load()
    {
        // Later calls return at once, so the file is read at most once per process.
        if (isInitialized)
        {
            return;
        }
        if (backup == null)
        {
            backup = new GameSessionBackup();
        }
        // Reset first so that a missing file or a version mismatch leaves no session reported.
        hasValidData = false;
        byte[] bytes = LocalFile.GetData(FileName);
        if (bytes != null)
        {
            backup.FromByteArray(bytes);
        }
        isInitialized = true;
    }
    public static bool HasPreviousSession()
    {
        Load();
        return hasValidData;
    }
    public static void Clear()
    {
        // With the flag false, Encode writes only the version and the flag, which a later Load
        // reads back as no session.
        hasValidData = false;
        byte[] saveData = backup.GetByteArray();
        LocalFile.SetData(FileName, saveData);
        LocalFile.Save();
    }

    public static LevelID GetLevel()
    {
        return (LevelID)backup.level;
    }
    public static DifficultyValue GetDifficulty()
    {
        return (DifficultyValue)backup.difficulty;
    }
    public static void GetData(out LevelID level, out DifficultyValue difficulty, out int wave, out int health, out int[] categoryAmmo, out GameStatistics.Counters sessionData)
    {
        level = (LevelID)backup.level;
        difficulty = (DifficultyValue)backup.difficulty;
        wave = backup.wave;
        health = backup.health;
        categoryAmmo = backup.ammunition;
        // A new Counters object is decoded from the stored bytes on each call, so callers do not
        // share one statistics object.
        using (var reader = new BinaryReader(new MemoryStream(backup.gamestats)))
        {
            sessionData = new GameStatistics.Counters();
            sessionData.Decode(reader);
        }
    }
}
