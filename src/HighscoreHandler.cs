/*
 * Keeps two static stores for leaderboards: a per-table cache of rows fetched through
 * Zenlatec.GetHighscoreTable, and a list of the local best score per leaderboard that LocalFile
 * loads and saves. SubmitHighscore records a better local score, marks it dirty and submits every
 * dirty entry; a successful submit clears the flag, drops that table from the cache so the next
 * read fetches it again, and saves. The ModifyWithLast overloads merge a just-played score into a
 * table for display, and GetHighscorePosition predicts the rank a score would reach. Wave, revives
 * and player level travel with each score as a HighscoreMetadata blob in network byte order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class HighscoreHandler
{
    public delegate void HighscoreRowDelegate(HighscoreRow[] rows);
    public delegate void HighscorePositionDelegate(int position);

    /// <summary>
    /// Encode and Decode must keep the same order, wave, revives, playerLevel, each as a 32-bit
    /// integer.
    /// </summary>
    public class HighscoreMetadata : NetworkBlobb
    {
        public int wave;
        public int revives;
        public int playerLevel;

        public HighscoreMetadata(int wave, int revives, int playerLevel)
        {
            this.wave = wave;
            this.revives = revives;
            this.playerLevel = playerLevel;
        }

        public override void Decode(BinaryReader reader)
        {
            wave = FromNetworkOrder(reader.ReadInt32());
            revives = FromNetworkOrder(reader.ReadInt32());
            playerLevel = FromNetworkOrder(reader.ReadInt32());
        }

        public override void Encode(BinaryWriter writer)
        {
            writer.Write(ToNetworkOrder(wave));
            writer.Write(ToNetworkOrder(revives));
            writer.Write(ToNetworkOrder(playerLevel));
        }
    }

    public class HighscoreLocalData
    {
        public int leaderboardID;
        public int score;
        public int wave;
        public int playerLevel;
        public int revives;
        /// <summary>
        /// Set while the server has not yet accepted this score; cleared only by a HighscoreEntry
        /// response.
        /// </summary>
        public bool dirty;

        public HighscoreLocalData(int leaderboardID, int score, int wave, int playerLevel, int revives, bool dirty = true)
        {
            this.leaderboardID = leaderboardID;
            this.score = score;
            this.wave = wave;
            this.playerLevel = playerLevel;
            this.revives = revives;
            this.dirty = dirty;
        }
    }

    public class HighscoreRow
    {
        public bool isPlayer;
        public string Rank;
        public string Name;
        public string Revives;
        public string Level;
        public string Wave;
        public string Score;
        public int ScoreVal;

        /// <summary>
        /// A memberwise copy is enough because every field is a value or an immutable string.
        /// </summary>
        public HighscoreRow Copy() { return (HighscoreRow)MemberwiseClone(); }
    }

    /// <summary>
    /// Tables keyed by leaderboard id; an entry is removed after a successful submit to that board.
    /// </summary>
    static Dictionary<int, HighscoreRow[]> levelTables = new Dictionary<int, HighscoreRow[]>();
    static List<HighscoreLocalData> localHighscoreData = new List<HighscoreLocalData>();

    public static void GetHighscoreTable(int tableID, HighscoreRowDelegate callback)
    {
        HighscoreRow[] rows;
        // On a cache hit the callback runs synchronously, before this method returns.
        if (!levelTables.TryGetValue(tableID, out rows))
        {
            rows = new HighscoreRow[0];
            Zenlatec.GetHighscoreTable(tableID, responseData =>
            {
                var entries = responseData as HighscoreTable;

                // A response that is not a HighscoreTable yields an empty array and is not cached,
                // so the next call requests the table again.
                if (entries == null)
                {
                    callback(rows);
                    return;
                }

                rows = new HighscoreRow[entries.entries.Length];
                // One metadata object is reused for every entry; a failed decode replaces it with
                // zeros so that entry does not carry the previous row's values.
                var info = new HighscoreMetadata(0, 0, 0);
                for (var i = 0; i < entries.entries.Length; i++)
                {
                    var entry = entries.entries[i];
                    if (!info.FromByteArray(entry.MetaData))
                        info = new HighscoreMetadata(0, 0, 0);
                    rows[i] = new HighscoreRow()
                    {
                        Rank = entry.Rank,
                        Name = entry.UserName,
                        isPlayer = entry.IsUser,
                        Score = entry.ScoreValue,
                        ScoreVal = entry.ScoreInt,
                        Wave = info.wave.ToString(),
                        Level = info.playerLevel.ToString(),
                        Revives = info.revives.ToString()
                    };

                    // ScoreVal is replaced by parsing the Score text; int.Parse throws if that
                    // text is not an integer.
                    if (rows[i].Score != string.Empty)
                        rows[i].ScoreVal = int.Parse(rows[i].Score);
                }

                // Two overlapping requests for the same table can both reach this point, and
                // Dictionary.Add would throw on the second.
                if (!levelTables.ContainsKey(tableID))
                    levelTables.Add(tableID, rows);

                callback(rows);
            });
        }
        else
        {
            callback(rows);
        }
    }

    public static HighscoreRow[] ModifyWithLast(HighscoreRow[] highscoreRows, HighscoreRow lastScore)
    {
        if (lastScore == null)
        {
            return highscoreRows;
        }

        // do array manimpulation here and return rows
        if (highscoreRows.Length > 0)
        {
            bool placeInHighscore = false;
            int playerIndex = -1;
            for (int i = 0; i < highscoreRows.Length; ++i)
            {
                HighscoreRow row = highscoreRows[i];
                // Only the first row marked as the player is considered.
                if (row.isPlayer == true)
                {
                    playerIndex = i;
                    if (row.ScoreVal < lastScore.ScoreVal)
                    {
                        placeInHighscore = true;
                    }
                    break;
                }
            }

            // With no player row the new score is always merged in.
            if (playerIndex < 0)
            {
                placeInHighscore = true;
            }

            if ((placeInHighscore == true) && (lastScore != null))
            {
                return highscoreRows = AddScore(highscoreRows, lastScore, playerIndex);
            }

            return highscoreRows;

        }
        else
        {
            // For an empty table the passed row itself is returned, with its Rank overwritten.
            lastScore.Rank = "NA";
            HighscoreRow[] scores = new HighscoreRow[] { lastScore };
            return highscoreRows = scores;
        }

        
    }

    public static void ModifyWithLast(int tableID, HighscoreRow lastScore, HighscoreRowDelegate callback)
    {
        HighscoreRow[] rows;
        // Only cached tables are merged, with nothing fetched, and the callback runs
        // synchronously; otherwise the single row gets rank "NA".
        if (levelTables.TryGetValue(tableID, out rows))
        {
            bool placeInHighscore = false;
            int playerIndex = -1;
            for (int i = 0; i < rows.Length; ++i)
            {
                HighscoreRow row = rows[i];
                if (row.isPlayer == true)
                {
                    playerIndex = i;
                    if (row.ScoreVal < lastScore.ScoreVal)
                    {
                        placeInHighscore = true;
                    }
                    break;
                }
            }

            if (playerIndex < 0)
            {
                placeInHighscore = true;
            }

            if (placeInHighscore == true)
            {
                rows = AddScore(rows, lastScore, playerIndex);
                callback(rows);
            }
            else
            {
                // player has no place in highscore - just return entries
                callback(rows);
            }
        }
        else
        {
            lastScore.Rank = "NA";
            rows = new HighscoreRow[] { lastScore };
            callback(rows);
        }
    }

    /// <param name="playerIndex">index of player row or -1 if not in list</param>
    static HighscoreRow[] AddScore(HighscoreRow[] rows, HighscoreRow newScore, int playerIndex = -1)
    {
        // Rows are copied so the cached array stays unchanged, but a newly added score is the
        // caller's object, whose Rank is then overwritten.
        List<HighscoreRow> list = new List<HighscoreRow>(Array.ConvertAll<HighscoreRow, HighscoreRow>(rows, row => row.Copy()));
        if (playerIndex != -1)
        {
            list[playerIndex].Level = newScore.Level;
            list[playerIndex].Revives = newScore.Revives;
            list[playerIndex].Score = newScore.Score;
            list[playerIndex].ScoreVal = newScore.ScoreVal;
            list[playerIndex].Wave = newScore.Wave;
        }
        else
        {
            list.Add(newScore);
        }

        // Sorts by ScoreVal, highest first; List.Sort is unstable, so equal scores may end up in
        // any order.
        list.Sort((x, y) =>
        {
            if (x.ScoreVal == y.ScoreVal) return 0;
            if (x.ScoreVal < y.ScoreVal) return 1;
            return -1;
        });

        // E.g. [500 player, 300] with a new 700 gives [700, 300] ranked 1 and 2; without a player
        // row, adding 400 gives [500, 400, 300].
        for (int i = 0; i < list.Count; i++)
        {
            list[i].Rank = (i + 1).ToString();
        }

        rows = list.ToArray();

        return rows;
    }

    public static void LoadLocalHighscore()
    {
        // Loads only while the list is empty, so later calls keep the in-memory data until
        // ChangeUser clears it.
        if (localHighscoreData.Count > 0)
        {
            return;
        }

        LocalFile.LoadLocalHighscore(ref localHighscoreData);
    }

    public static void SaveLocalHighscore()
    {
        if (localHighscoreData.Count == 0)
        {
            return;
        }

        // only save local highscore if have any data
        LocalFile.saveLocalHighscore(ref localHighscoreData);
    }

    public static void GetHighscorePosition(int leaderboardID, int score, HighscorePositionDelegate callback)
    {
        LoadLocalHighscore();
        for (int i = 0; i < localHighscoreData.Count; i++)
        {
            if (localHighscoreData[i].leaderboardID == leaderboardID)
            {
                // The prediction uses the better of the given score and the stored local best for
                // that board.
                if (localHighscoreData[i].score > score)
                {
                    score = localHighscoreData[i].score;
                }
                break;
            }
        }

        GetHighscoreTable(leaderboardID, delegate(HighscoreRow[] rows)
            {
                // The position is one past the last row that is not lower; e.g. rows [900, 500,
                // 300] and score 500 give 3, and a score below every row gives Length + 1.
                for (int i = 0; i < rows.Length; i++)
                {
                    if (rows[i].ScoreVal < score)
                    {
                        callback(i + 1);
                        return;
                    }
                }
                callback(rows.Length + 1);
            });
    }

    public static bool SubmitLocalHighscore()
    {
        LoadLocalHighscore();
        bool retVal = false;

        for (int i = 0; i < localHighscoreData.Count; i++)
        {
            if (localHighscoreData[i].dirty == true)
            {
                // Every dirty entry is submitted, but only the last one's result is returned;
                // false if none is dirty.
                retVal = SubmitLocalHighscore(i);
            }
        }

        return retVal;
    }
    static bool SubmitLocalHighscore(int i)
    {
        // Make a networkblob
        HighscoreMetadata info = new HighscoreMetadata(localHighscoreData[i].wave, localHighscoreData[i].revives, localHighscoreData[i].playerLevel);
        // The callback captures the index i and uses it to reach the entry again when the response
        // arrives.
        return Zenlatec.SubmitHighscore(localHighscoreData[i].score, localHighscoreData[i].leaderboardID, info.GetByteArray(), responseData =>
        {
            // Only an exact HighscoreEntry response counts as success; anything else leaves the
            // entry dirty for a later submit.
            if (responseData.GetType() == typeof(HighscoreEntry))
            {
                localHighscoreData[i].dirty = false;
                levelTables.Remove(localHighscoreData[i].leaderboardID);    // highscoretable is changed, so remove cached table
                SaveLocalHighscore();
            }
        });
    }

    public static void SubmitHighscore(LeaderboardIdAsset leaderboard, int score, int wave, int playerLevel, int revives)
    {
        bool newScore = false;
        bool noData = true;
        LoadLocalHighscore();
        for (int i = 0; i < localHighscoreData.Count; i++)
        {
            if (localHighscoreData[i].leaderboardID == leaderboard.hash)
            {
                // only save highscore if better than previously saved
                if (score > localHighscoreData[i].score)
                {
                    localHighscoreData[i].score = score;
                    localHighscoreData[i].wave = wave;
                    localHighscoreData[i].playerLevel = playerLevel;
                    localHighscoreData[i].revives = revives;
                    localHighscoreData[i].dirty = true;
                    newScore = true;
                }
                noData = false;
                break;
            }
        }

        // An existing entry that is not beaten ends here, with nothing saved or submitted.
        if (newScore == false && localHighscoreData.Exists(item => item.leaderboardID == leaderboard.hash))
            return;

        // no local highscore found - save new score
        if (noData)
        {
            localHighscoreData.Add(new HighscoreLocalData(leaderboard.hash, score, wave, playerLevel, revives, true));
        }
        SaveLocalHighscore();
        // Submits every dirty entry, including ones left over from earlier failed submits.
        SubmitLocalHighscore();
    }

    public static void ChangeUser()
    {
        // Both stores belong to the current user, so both are emptied before the local list is
        // loaded again.
        localHighscoreData.Clear();
        levelTables.Clear();
        LoadLocalHighscore();
    }
}
