/*
 * Persists scheduled notification records to a per-user encrypted file under the persistent data
 * path and reads them back. save writes a count followed by one record per notification, and load
 * must read the fields in exactly the same order: userInfo as JSON, title, subject, body, fire
 * date as a 64-bit binary value, then id. Encryption and decryption come from LocalFile stream
 * wrappers placed around the file stream.
 */
#define UNITY_ANDROID

using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System;
using Dead.MiniJSON;

public class ScheduledNotifications {
    
    public const string c_fileName = "_notifs.bin";

    public ScheduledNotifications()
    {
    }
    public static void load(out CCNotificationInfo[] info)
    {
        // The path joins the local user GUID with the file-name suffix, so each local user has a
        // separate file that save and load agree on.
        string path = Application.persistentDataPath +"/"+ Zenlatec.LocalUserGUID + c_fileName;
        if (File.Exists(path))
        {
            using (FileStream fs = new FileStream(path, FileMode.Open))// opening file
            {
                using (Stream s = LocalFile.DecryptStream(fs)) //wrapping fs object in a decrypt stream
                {
                    using (BinaryReader reader = new BinaryReader(s)) //reading from the decrypt stream
                    {
                        int count = reader.ReadInt32(); //get length of elements
                        info = new CCNotificationInfo[count]; //init array
                        // For example, a file written from two notifications starts with the Int32
                        // 2, and this loop then reads two records of six fields each.
                        for (int i = 0; i < count; i++) {
                            string jsonInfo = reader.ReadString();
                            Dictionary<string, object> userInfo = Json.Deserialize(jsonInfo) as Dictionary<string, object>;
                            info [i] = new CCNotificationInfo (string.Empty, string.Empty, string.Empty, 0);
                            // A JSON string that does not deserialize to a dictionary yields an
                            // empty userInfo rather than null.
                            info [i].userInfo = userInfo ?? new Dictionary<string, object> ();
                            info[i].title = reader.ReadString();
                            info[i].subject = reader.ReadString();
                            info[i].body = reader.ReadString();
                            // FromBinary reverses the ToBinary value written by save, keeping the
                            // DateTime kind.
                            info[i].fireDate = System.DateTime.FromBinary(reader.ReadInt64());
                            info[i].id = reader.ReadInt32();
                        }
                        reader.Close();
                    }
                }
            }
        }
        else //not there, init empty array
            info = new CCNotificationInfo[0];
    }
    public static void save(IList<CCNotificationInfo> notifs)
    {
        string path = Application.persistentDataPath +"/"+ Zenlatec.LocalUserGUID + c_fileName;
        // FileMode.Create replaces any existing file, so the saved list fully overwrites the
        // previous one.
        using (FileStream fs = new FileStream(path, FileMode.Create))// opening file
        {
            using (Stream s = LocalFile.EncryptStream(fs)) //wrapping fs object in a encrypt stream
            {
                using (BinaryWriter writer = new BinaryWriter(s)) //writing from the encrypt stream
                {
                    // Exceptions raised while writing are caught and ignored here, so callers
                    // receive no error from save.
                    try
                    {
                        int count = notifs.Count;
                        writer.Write(count);
                        for (int i = 0; i<count; i++){
                            CCNotificationInfo info = notifs[i];
                            writer.Write(Json.Serialize(info.userInfo as Dictionary<string, object>));
                            // BinaryWriter throws on a null string, so a null title, subject or
                            // body is written as an empty string.
                            writer.Write(info.title ?? string.Empty);
                            writer.Write(info.subject ?? string.Empty);
                            writer.Write(info.body ?? string.Empty);
                            writer.Write(info.fireDate.ToBinary());
                            writer.Write(info.id);
                        }
                        writer.Close();
                    }catch { }
                }
            }
        }
    }
}
