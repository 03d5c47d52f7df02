/*
 * Holds one local notification's texts, numeric id, fire time and a key-value bag of extras. The
 * services class schedules, saves and compares these by id, and shown() reports whether the fire
 * time has passed.
 */
using System;
using System.Collections.Generic;

public class CCNotificationInfo
{
    public IDictionary<string, object> userInfo;
    public string title;
    public string subject;
    public string body;
    public DateTime fireDate;
    public int id;

    public CCNotificationInfo(
        string title   = "",
        string subject = "",
        string body    = "", 
        int id         = 0, 
        DateTime? fireDate = null, 
        IDictionary<string, object> userInfo = null)
    {
        // A null bag becomes an empty dictionary, so addExtras can always write to it; a given
        // dictionary is stored by reference.
        this.userInfo = userInfo ?? new Dictionary<string, object>();
        this.title    = title;
        this.subject  = subject;
        this.body     = body;
        // With no date, the notification counts as shown() as soon as the clock moves past its
        // creation time.
        this.fireDate = fireDate ?? DateTime.Now;
        this.id       = id;
    }

    public CCNotificationInfo addExtras(IDictionary<string, object> extras)
    {
        foreach (var kv in extras)
        {
            // Existing keys are overwritten, and returning this lets calls be chained.
            userInfo[kv.Key] = kv.Value;
        }

        return this;
    }

    public CCNotificationInfo addExtras(string key, object value)
    {
        userInfo[key] = value;

        return this;
    }

    public bool shown()
    {
        return fireDate < DateTime.Now;
    }
}
