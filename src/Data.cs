/*
 * Turns parsed JSONObject trees into plain data holders for a user, saved user data, highscore and
 * challenge tables, and ad rewards. Each constructor walks the object's parallel keys and list by
 * index and copies values for the keys it knows, ignoring all others. Because of this, key order
 * does not matter and a later duplicate key overwrites an earlier one. The table classes build one
 * entry per array element by passing each element to the entry constructor. Fields whose keys are
 * absent keep their initial values.
 */
using System.Collections.Generic;

public class User : JSONFormat
{
    public string accessToken;
    public string userGUID;
    public string userName;
    public string userID;
    /// <summary>
    /// -1 means no recurring_count or recurring_reward key was read. Once recurring_count is read,
    /// recurringCount becomes 0 rather than -1 if its text fails to parse.
    /// </summary>
    public double recurringCount = -1;
    public double recurringReward = -1;
    public string lastLogin = "1970-01-01";
    public bool isFacebookConnected;
    public Dictionary<string, string> likesPages;

    public User(JSONObject data)
    {
        // A non-object input returns at once, leaving every field at its initial value; for
        // example, lastLogin keeps its preset string and likesPages stays null.
        if (data.type != JSONObject.Type.OBJECT) return;
        for (int i = 0; i < data.list.Count; i++)
        {
            string k = (string)data.keys[i];
            JSONObject v = (JSONObject)data.list[i];
            if (k == "access_token")
            {
                accessToken = v.str;
            }
            else if (k == "user_guid")
            {
                userGUID = v.str;
            }
            else if (k == "username")
            {
                userName = v.str;
            }
            else if (k == "user_id")
            {
                userID = v.str;
            }
            else if (k == "recurring_count")
            {
                // recurring_count is read from v.str, not v.n. Text such as "3" gives 3, and
                // anything unparsable gives 0.
                double outValue = 0;
                if (!double.TryParse(v.str, out outValue))
                {
                    outValue = 0;
                }
                recurringCount = outValue;
            }
            else if (k == "recurring_reward")
            {
                // Unlike recurring_count, recurring_reward is taken from the numeric field v.n.
                recurringReward = v.n;
            }
            else if (k == "likes_pages")
            {
                // likesPages is only assigned here, so it stays null when the key is absent.
                likesPages = v.ToDictionary();
            }
            else if (k == "last_login")
            {
                lastLogin = v.str;
            }
            else if (k == "fb_connected")
            {
                isFacebookConnected = v.b;
            }
        }
    }

    public string ToJSON()
    {
        string ret = "{";
        ret += "}";
        return ret;
    }
}

public class UserData : JSONFormat
{
    public string dataName = string.Empty;
    public byte[] data;

    public UserData(JSONObject dataObj)
    {
        // Only object input is read; any other type leaves dataName empty and data null.
        if (dataObj.type == JSONObject.Type.OBJECT)
        {
            for (int i = 0; i < dataObj.list.Count; i++)
            {
                string k = (string)dataObj.keys[i];
                JSONObject v = (JSONObject)dataObj.list[i];
                switch (k)
                {
                    case "data_name":
                        dataName = v.str;
                        break;
                    case "data_blob":
                        // data_blob is Base64 text decoded to raw bytes.
                        // System.Convert.FromBase64String throws FormatException on invalid
                        // Base64, and that exception leaves the constructor.
                        data = System.Convert.FromBase64String(v.str);
                        break;
                }
            }
        }
        else
        {
            // critical error have occured
        }
    }

    public string ToJSON()
    {
        string ret = "{";
        ret += " data_name:" + dataName;
        ret += ", blob_data:" + data;
        ret += "}";
        return ret;
    }
}

public class HighscoreTable : JSONFormat
{
    /// <summary>
    /// Stays -1 unless the first entry carries a non-empty table_id.
    /// </summary>
    public int tableId = -1;
    public HighscoreEntry[] entries;

    public HighscoreTable(JSONObject tableObj)
    {
        // An array input gives one entry per element, and anything else gives an empty array, so
        // entries is never null after construction.
        if (tableObj.type == JSONObject.Type.ARRAY)
        {
            entries = new HighscoreEntry[tableObj.list.Count];
            for (int i = 0; i < tableObj.list.Count; i++)
            {
                entries[i] = new HighscoreEntry(tableObj.list[i] as JSONObject);
            }
        }
        else
        {
            // critical error have occured
            entries = new HighscoreEntry[0];
        }

        // The table id comes from the first entry only; a first entry with table_id "7" sets
        // tableId to 7, and int.Parse throws if that text is not an integer. An empty TableID on
        // the first entry is treated as an empty table, and every entry is dropped.
        if (entries.Length > 0)
        {
            if (entries[0].TableID != string.Empty)
            {
                tableId = int.Parse(entries[0].TableID);
            }
            else
            {
                // no highscores in table
                entries = new HighscoreEntry[0];
                tableId = -1;
            }
        }
    }

    public string ToJSON()
    {
        string ret = "[";
        ret += "]";
        return ret;
    }

    /// <summary>
    /// Appends ", " after every entry, the last one included. An empty table gives an empty string.
    /// </summary>
    public override string ToString()
    {
        string result = string.Empty;
        foreach (var item in entries)
        {
            result += item.ToString() + ", ";
        }
        return result;
    }
}

public class HighscoreEntry : JSONFormat
{
    public string HighscoreID;
    public string UserName;
    public string UserID;
    public string TableID;
    public string Rank;

    public string ScoreValue;
    public int ScoreInt;
    public string CreatedDate;
    public bool IsUser;

    public byte[] MetaData;

    public HighscoreEntry()
    {
        SetDefaultValues();
    }

    public HighscoreEntry(JSONObject entryObj)
    {
        // Defaults are set first, so a non-object input, or any key missing from the object,
        // leaves the values from SetDefaultValues.
        SetDefaultValues();

        if (entryObj.type == JSONObject.Type.OBJECT)
        {
            for (int i = 0; i < entryObj.list.Count; i++)
            {
                string k = (string)entryObj.keys[i];
                JSONObject v = (JSONObject)entryObj.list[i];

                if (k == "highscore_id")
                {
                    HighscoreID = v.str;
                }
                else if (k == "username")
                {
                    UserName = v.str;
                }
                else if (k == "user_id")
                {
                    UserID = v.str;
                }
                else if (k == "table_id")
                {
                    TableID = v.str;
                }
                else if (k == "rank")
                {
                    Rank = v.str;
                }
                else if (k == "score_value")
                {
                    ScoreValue = v.str;
                    // On failure int.TryParse writes 0, so a non-numeric score replaces the
                    // default -1 in ScoreInt with 0.
                    int.TryParse(ScoreValue, out ScoreInt);
                }
                else if (k == "meta_data")
                {
                    // An empty meta_data string maps to null rather than an empty byte array; any
                    // other text is Base64-decoded.
                    if (v.str.Length == 0)
                    {
                        MetaData = null;
                    }
                    else
                    {
                        MetaData = System.Convert.FromBase64String(v.str);
                    }
                }
                else if (k == "create_date")
                {
                    CreatedDate = v.str;
                }
                else if (k == "is_user_row")
                {
                    // is_user_row arrives as numeric text, and any value above zero sets IsUser;
                    // "1" gives true and "0" gives false.
                    IsUser = int.Parse(v.str) > 0;
                }
            }
        }
    }

    /// <summary>
    /// UserName defaults to the literal "UserName" rather than an empty string. The other strings
    /// default to empty, and ScoreInt defaults to -1, which marks a score that was never read.
    /// </summary>
    private void SetDefaultValues()
    {
        UserName = "UserName";
        HighscoreID = string.Empty;
        UserID = string.Empty;
        TableID = string.Empty;
        Rank = string.Empty;
        ScoreValue = string.Empty;
        ScoreInt = -1;
        CreatedDate = string.Empty;
        MetaData = null;
        IsUser = false;
    }

    /// <summary>
    /// Only the id, user id, table id, score and date are included; UserName, Rank, IsUser and
    /// MetaData are left out.
    /// </summary>
    public override string ToString()
    {
        string ret = "HighscoreEntry { ";
        ret += " HighscoreID: " + HighscoreID;
        ret += ", UserID: " + UserID;
        ret += ", TableID: " + TableID;
        ret += ", ScoreValue: " + ScoreValue;
        ret += ", CreatedDate: " + CreatedDate;
        ret += " } ";
        return ret;
    }

    public string ToJSON()
    {
        string ret = "{";
        ret += "}";
        return ret;
    }
}

public class ChallengeTable : JSONFormat
{
    public ChallengeEntry[] entries;

    public ChallengeTable(JSONObject tableObj)
    {
        if (tableObj.type == JSONObject.Type.ARRAY)
        {
            // Only the first element is checked for JSON null, and a null there is taken as an
            // empty table, so [null] gives zero entries. Reading list[0] requires the array to
            // hold at least one element.
            JSONObject h = tableObj.list[0] as JSONObject;
            if (h.type == JSONObject.Type.NULL)
            {
                entries = new ChallengeEntry[0];
                return;
            }
            // Every element, including any later nulls, is passed to ChallengeEntry, whose
            // constructor keeps its defaults for non-object input.
            entries = new ChallengeEntry[tableObj.list.Count];
            for (int i = 0; i < tableObj.list.Count; i++)
            {
                entries[i] = new ChallengeEntry(tableObj.list[i] as JSONObject);
            }
        }
        else
        {
            // critical error have occured
            entries = new ChallengeEntry[0];
        }
    }

    public string ToJSON()
    {
        string ret = "[";
        ret += "]";
        return ret;
    }

    public override string ToString()
    {
        string result = string.Empty;
        foreach (var item in entries)
        {
            result += item.ToString() + ", ";
        }
        return result;
    }
}

public class ChallengeEntry : JSONFormat
{
    public string ChallengeID;
    public string ChallengerID;
    public string SenderID;
    public string TableID;
    public string ScoreValue;
    public int ScoreIntValue;
    public string CreatedDate;
    public bool IsCompleted;

    public ChallengeEntry()
    {
        SetDefaultValues();
    }

    public ChallengeEntry(JSONObject entryObj)
    {
        // Unlike HighscoreEntry, the ids and score default to the text "-1", so missing keys show
        // as "-1" in ToString.
        SetDefaultValues();

        if (entryObj.type == JSONObject.Type.OBJECT)
        {
            for (int i = 0; i < entryObj.list.Count; i++)
            {
                string k = (string)entryObj.keys[i];
                JSONObject v = (JSONObject)entryObj.list[i];

                if (k == "challenge_id")
                {
                    ChallengeID = v.str;
                }
                else if (k == "challenger_id")
                {
                    ChallengerID = v.str;
                }
                else if (k == "sender_id")
                {
                    SenderID = v.str;
                }
                else if (k == "table_id")
                {
                    TableID = v.str;
                }
                else if (k == "score_value")
                {
                    ScoreValue = v.str;
                    // Non-numeric score text makes TryParse store 0 in ScoreIntValue, replacing
                    // the -1 default.
                    int.TryParse(v.str, out ScoreIntValue);
                }
                else if (k == "create_date")
                {
                    CreatedDate = v.str;
                }
                else if (k == "is_complete")
                {
                    // is_complete is numeric text, and values above zero set IsCompleted.
                    IsCompleted = int.Parse(v.str) > 0;
                }
            }
        }
    }

    private void SetDefaultValues()
    {
        ChallengeID = "-1";
        ChallengerID = "-1";
        SenderID = "-1";
        TableID = "-1";
        ScoreValue = "-1";
        ScoreIntValue = -1;
        CreatedDate = string.Empty;
        IsCompleted = false;
    }

    public override string ToString()
    {
        string ret = "ChallengeEntry { ";
        ret += " ChallengeID: " + ChallengeID;
        ret += ", ChallengerID: " + ChallengerID;
        ret += ", SenderID: " + SenderID;
        ret += ", TableID: " + TableID;
        ret += ", ScoreValue: " + ScoreValue;
        ret += ", CreatedDate: " + CreatedDate;
        ret += " } ";
        return ret;
    }

    public string ToJSON()
    {
        string ret = "{";
        ret += "}";
        return ret;
    }
}

public class AdReward : JSONFormat
{
    public int amount;

    public AdReward(JSONObject dataObj)
    {
        if (dataObj.type == JSONObject.Type.OBJECT)
        {
            for (int i = 0; i < dataObj.list.Count; i++)
            {
                string k = (string)dataObj.keys[i];
                JSONObject v = (JSONObject)dataObj.list[i];
                switch (k)
                {
                    case "amount":
                        // amount accepts either a string or a number; "25" and 25 both give 25,
                        // and a number such as 2.9 is cut to 2 by the cast. Other value types
                        // leave amount at 0.
                        if (v.type == JSONObject.Type.STRING)
                        {
                            amount = int.Parse(v.str);
                        }
                        else if (v.type == JSONObject.Type.NUMBER)
                        {
                            amount = (int)v.n;
                        }
                        break;
                }
            }
        }
        else
        {
            // critical error have occured
        }
    }

    public string ToJSON()
    {
        string ret = "{";
        ret += "}";
        return ret;
    }
}
