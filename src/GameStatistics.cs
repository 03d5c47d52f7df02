/*
 * Records gameplay statistics into a flat table of counters indexed by property, target and
 * weapon, and turns game events into updates of those counters, achievements, missions and
 * on-screen notifications. The static On* handlers write into Session; StartSession clears it,
 * Update stamps its elapsed time, and EndSession folds it into Total and, if its score is strictly
 * higher, into the best-run slot for the current level. Level(LevelID) must be set before
 * EndSession because that slot is chosen by it. Counters can also be serialized big-endian, with a
 * header giving the table dimensions.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using System.IO;

public class GameStatistics
{
    public GameStatistics()
    {
    }

    public enum Who
    {
        Any,
        Enemy,
        Zombie,
        Boss,
        Player,

        Count
    }

    public enum Property
    {
        Damage,
        Hit,
        Headshot,
        Critical,
        Kill,
        Heal,
        Fire,
        UseItem,
        Revive,
        Move,
        ExplosiveMultiHit,

        Count
    }
    
    public enum With
    {
        Any,
        Pistol,
        Rifle,
        NailGun,
        Bandage,
        MedKit,
        Melee,
        Smg,
        Shotgun,
        AssaultRifle,
        Revolver,
        Launcher,
        Grenade,
        Revive,
        SlowTime,
        Buff,
        AutoTurret,

        Count
    }
    
    /// <summary>
    /// Maps a raw integer to a With value, so 3 gives NailGun, while -1 or 17 (With.Count) give
    /// With.Any instead of an undefined enum value.
    /// </summary>
    public static With ResolveIntToWithType(int i) 
    {
        if(i >= 0 && i < (int) With.Count) 
        {
            return (With) i;
        }

        return With.Any;
    }

    /// <summary>
    /// Holds one set of statistics: a Property x Who x With grid of integers plus scalar gold,
    /// score, XP, move and time totals, along with file and synch version stamps.
    /// </summary>
    public class Counters 
    {
        private const long CurrentGameVersion = 1;

        public Counters()
        {
            gold = new SafeInt();
            score = new SafeInt();
            xp = new SafeInt();
            move = new SafeDouble();
            currentDataSize = 0;
            Clear();
        }

        /// <summary>
        /// Static, so it is shared by every Counters instance; the constructor resets it to 0 so
        /// that its own Clear call always allocates a fresh table.
        /// </summary>
        private static int currentDataSize = 0;
        /// <summary>
        /// Flat grid laid out property-major, then who, then with (see GetIndex); with the current
        /// enums it holds 11 * 5 * 17 = 935 cells.
        /// </summary>
        private SafeInt[] data;
        public long Time() { return time; }
        private SafeInt gold;
        private SafeInt score;
        private SafeInt xp;
        private SafeDouble move;
        private long time;
        private long fileVersion;
        private long synchVersion;
        private long gameVersion;
        public int Score() { return score.Value; }
        public int Gold() { return gold.Value; }
        public int XP() { return xp.Value; }
        public double Move() { return move.Value; }

        public long VersionNumber() { return fileVersion; }
        public long SynchVersion() { return synchVersion; }
        public long GameVersion() { return gameVersion; }

        /// <summary>
        /// Stamps fileVersion from Unix.GetCurrent(); Synch then copies that stamp, so the two
        /// version numbers are equal only until the next bump.
        /// </summary>
        public void BumpVersion() { fileVersion = Unix.GetCurrent(); }
        public void Synch() { synchVersion = fileVersion; }

        public int Kills(Who who) { return Sum(Property.Kill, who); }
        public int Headshots(Who who) { return Sum(Property.Headshot, who); }
        public int BulletsFired() { return Sum(Property.Fire, Who.Player); }
        public int Hits() { return (Sum(Property.Hit, Who.Zombie)); }
        /// <summary>
        /// Zombie hits of every weapon type, minus the melee ones.
        /// </summary>
        public int BulletHits() { return (Sum(Property.Hit, Who.Zombie) - Sum(Property.Hit, Who.Zombie, With.Melee)); }
        public int Revives() { return Sum(Property.Revive, Who.Player, With.Revive); }
        
        public void AddGold(int amount) { gold.Value += amount; }
        public void AddXP(int amount) { xp.Value += amount; }
        public void AddScore(int amount) { score.Value += amount; }
        public void AddMove(double amount) { move.Value += (1 * amount); }
        public void SetTime(long milliseconds) { time = milliseconds; }

        public int GetDataSize()
        {
            return currentDataSize;
        }

        /// <summary>
        /// Adds another instance's grid cells from startPos up to an end that is clamped to the
        /// table size, and returns that end. With parts = 0.5 and 935 cells, a call from 0 covers
        /// 0..467 and returns 468; with the default parts = 1 the end exceeds 935 and is clamped,
        /// so the whole table is added. The scalar totals are added on every call, whatever range
        /// is covered.
        /// </summary>
        public int Add(Counters counters, int startPos = 0, float parts = 1f)
        {
            int end = startPos + (int) (1 + data.Length * parts);
            if(end > data.Length)
                end = data.Length;

            for(int i = startPos; i < end; i++)
                data[i].Value += counters.data[i].Value;

            score.Value += counters.score.Value;
            xp.Value += counters.xp.Value;
            gold += counters.gold.Value;
			time += counters.time;
            move.Value += counters.move.Value;

            return end;
        }

        public void Add(Property property, Who who, With with, int amount)
        {
            int index = GetIndex(property, who, with);
            data[index].Value += (1 * amount);
        }

        public int Get(Property property, Who who, With with)
        {
            int index = GetIndex(property, who, with);
            return data[index].Value;
        }

        /// <summary>
        /// Sums the whole block of this property (5 * 17 = 85 consecutive cells), including the
        /// cells recorded under Who.Any and With.Any.
        /// </summary>
        public int Sum(Property property)
        {
            int index = GetIndex(property, Who.Any, With.Any);
            return Sum(index, 1, ((int)Who.Count)*((int)With.Count));
        }

        /// <summary>
        /// Sums the 17 consecutive With cells in this property's row for one target.
        /// </summary>
        public int Sum(Property property, Who who)
        {
            int index = GetIndex(property, who, With.Any);
            return Sum(index, 1, ((int)With.Count));
        }

        /// <summary>
        /// Walks down one With column across all five Who rows, stepping 17 cells at a time.
        /// </summary>
        public int Sum(Property property, With with)
        {
            int index = GetIndex(property, Who.Any, with);
            return Sum(index, ((int)With.Count), (int)Who.Count);
        }

        /// <summary>
        /// Routes Any to the matching aggregate: Any for both sums the whole property block, Any
        /// for one sums along the other, and two concrete values read a single cell.
        /// </summary>
        public int Sum(Property property, Who who, With with)
        {
            if(with == With.Any && who == Who.Any)
            {
                return Sum(property);
            }
            else if(with == With.Any)
            {
                return Sum(property, who);
            }
            else if(who == Who.Any)
            {
                return Sum(property, with);
            }

            return Get(property, who, with);
        }

        public void Clear()
        {
            fileVersion = 0;
            // Starting synchVersion at -1 keeps it different from fileVersion (0) until Synch is
            // called.
            synchVersion = -1;
            gameVersion = CurrentGameVersion;

            int dataCount = ((int)Who.Count) * ((int)With.Count) * ((int)Property.Count);
            // Reuses the existing table when the shared size already covers the grid and zeroes it
            // in place; otherwise it allocates a new zeroed table and records the size.
            if(currentDataSize >= dataCount)
            {   
                for(int i = 0; i < currentDataSize; i++)
                    data[i].Value = 0;
            }
            else
            {
                data = new int[dataCount].ToSafeArray();
                currentDataSize = dataCount;
            }
            gold.Value = 0;
            score.Value = 0;
            xp.Value = 0;
            move.Value = 0;
        }

        /// <summary>
        /// Example: Kill (4), Zombie (2), Pistol (1) gives (4 * 5 + 2) * 17 + 1 = 375.
        /// </summary>
        private int GetIndex(Property property, Who who, With with)
        {
            return ((((int)property) * ((int)Who.Count)) + ((int)who)) * ((int)With.Count) + ((int)with);
        }

        /// <summary>
        /// Adds count cells starting at offset, moving stride cells between reads; stride 1 walks
        /// along a With row, and stride With.Count walks down a column.
        /// </summary>
        private int Sum(int offset, int stride, int count)
        {
            int result = 0;
            for(int i = 0; i < count; i++)
            {
                result += data[offset];
                offset += stride;
            }

            return result;
        }

        /// <summary>
        /// Writes three 64-bit header values (format version, file version, synch version), then
        /// the three table dimensions, then every cell in GetIndex order, then gold, score, XP and
        /// time. All values are big-endian so that Decode reads them back the same way.
        /// </summary>
        public void Encode(BinaryWriter writer)
        {
            writer.Write(ToNetworkOrder(CurrentGameVersion));
            writer.Write(ToNetworkOrder(fileVersion));
            writer.Write(ToNetworkOrder(synchVersion));

            writer.Write(ToNetworkOrder((int) Property.Count));
            writer.Write(ToNetworkOrder((int) Who.Count));
            writer.Write(ToNetworkOrder((int) With.Count));
            
            for(int property = 0; property < ((int) Property.Count); ++property)
                for(int who = 0; who < ((int) Who.Count); ++who)
                    for(int with = 0; with < ((int) With.Count); ++with)
                    {
                        int index = GetIndex((Property) property, (Who) who, (With) with);
                        writer.Write(ToNetworkOrder(data[index].Value));
                    }

            writer.Write(ToNetworkOrder(gold.Value));
            writer.Write(ToNetworkOrder(score.Value));
            writer.Write(ToNetworkOrder(xp.Value));
            writer.Write(ToNetworkOrder(time));
        }

        public void Decode(BinaryReader reader)
        {
            // Clears first, so if the stored format version differs, the counters stay zeroed and
            // only the three version fields are taken from the stream.
            Clear();

            gameVersion = FromNetworkOrder(reader.ReadInt64());
            fileVersion = FromNetworkOrder(reader.ReadInt64());
            synchVersion = FromNetworkOrder(reader.ReadInt64());

            if(gameVersion == CurrentGameVersion)
            {
                // Uses the dimensions written in the stream rather than the current enum counts;
                // the loops map onto this layout only when both sets of counts match.
                int propertyCount = FromNetworkOrder(reader.ReadInt32());
                int whoCount = FromNetworkOrder(reader.ReadInt32());
                int withCount = FromNetworkOrder(reader.ReadInt32());
                
                for(int property = 0; property < propertyCount; ++property)
                    for(int who = 0; who < whoCount; ++who)
                        for(int with = 0; with < withCount; ++with)
                        {
                            int index = GetIndex((Property) property, (Who) who, (With) with);
                            data[index] = new SafeInt();
                            data[index].Value = FromNetworkOrder(reader.ReadInt32());
                        }

                gold = new SafeInt();
                gold.Value = FromNetworkOrder(reader.ReadInt32());
                score = new SafeInt();
                score.Value = FromNetworkOrder(reader.ReadInt32());
                xp = new SafeInt();
                xp.Value = FromNetworkOrder(reader.ReadInt32());
                time = FromNetworkOrder(reader.ReadInt64());
            }
            else
            {
                // For the future, in case the format needs changed.
            }
        }

        /// <summary>
        /// HostToNetworkOrder converts to big-endian; FromNetworkOrder below undoes it, so the
        /// stream has the same layout whatever the host byte order.
        /// </summary>
        private int ToNetworkOrder(int value)
        {
            return System.Net.IPAddress.HostToNetworkOrder(value);
        }

        private long ToNetworkOrder(long value)
        {
            return System.Net.IPAddress.HostToNetworkOrder(value);
        }

        private int FromNetworkOrder(int value)
        {
            return System.Net.IPAddress.NetworkToHostOrder(value);
        }

        private long FromNetworkOrder(long value)
        {
            return System.Net.IPAddress.NetworkToHostOrder(value);
        }
    }

    /// <summary>
    /// Step added to a counter for one occurrence of a counted event.
    /// </summary>
    private const int statsMultiplier = 1;

    public static void OnKill(Who who, With with)
    {
        Session.Add(Property.Kill, who, with, statsMultiplier);
        achievements.OnKill(who, with);
        MissionsContainer.OnKill(who, with);
    }

    public static void OnKillMission(Who who, int hash, int characterHash)
    {
        
    }

    /// <summary>
    /// Counts the hit once and adds the damage amount as a separate Damage entry for the same
    /// target and weapon.
    /// </summary>
    public static void OnHit(Who who, With with, int damage)
    {
        Session.Add(Property.Hit, who, with, statsMultiplier);
        Session.Add(Property.Damage, who, with, damage);
        achievements.OnHit(who, with, damage);
        MissionsContainer.OnHit(who, with, damage);
    }

    public static void OnHitMission(Who who, int hash, int characterHash, int damage)
    {
        
    }

    public static void OnHeadshot(Who who, With with)
    {
        Session.Add(Property.Headshot, who, with, statsMultiplier);
        MissionsContainer.OnHeadshot(who, with);
    }

    /// <summary>
    /// Accumulates move distance scaled by 1000 between flushes to the Move counter; it starts at
    /// the limit, so the first positive OnMove call flushes at once.
    /// </summary>
    static double moveInterval = 20;
    static double moveCheckLimit = 20;

    static List<SessionEvent> events = new List<SessionEvent>();

    public static void OnHeadshotMission(Who who, int hash, int characterHash)
    {
        
    }

    public static void OnXP(int amount)
    {
        Session.AddXP(amount);
    }

    public static void OnLevelUp(int level)
    {
        AddEvent(SessionEventType.LevelUp, ChallengeLocalized.Instance._Statistics_GainLevel.ToUpper() + " " + level.ToString());
        achievements.OnLevelReached(level);
    }

    public static void OnScore(int amount)
    {
        Session.AddScore(amount);
        // The challenge check uses the running session score after this addition.
        if(IngameChallenges.CheckChallenge(Session.Score()))
        {
            AddEvent(SessionEventType.ChallengeCompleted, ChallengeLocalized.Instance._Statistics_BeatDown.ToUpper());
        }
    }

    /// <summary>
    /// Example: after a flush, calls with amount 0.005 add 5 each, so the fifth call reaches 25,
    /// which exceeds 20; 25 is then stored under Move and the accumulator resets. The value is
    /// truncated to int when it is stored.
    /// </summary>
    public static void OnMove(double amount) 
    {
        moveInterval += amount*1000;

        if(moveInterval > moveCheckLimit)
        {
            Session.Add(Property.Move, Who.Any, With.Any, (int)moveInterval);
            moveInterval = 0;
        }
    }

    public static void OnGold(int amount)
    {
        Session.AddGold(amount);
        
        // Total does not include the current session until EndSession, so both are added to report
        // lifetime gold.
        int totalGold = Total.Gold() + Session.Gold();
        achievements.OnGold(totalGold);
    }

    public static void OnFireBullet(With with)
    {
        Session.Add(Property.Fire, Who.Player, with ,statsMultiplier);
    }

    public static void OnUseItem(With with)
    {
        Session.Add(Property.UseItem, Who.Player, with, statsMultiplier);
    }

    public static void OnBoss()
    {
        achievements.OnBoss();
    }

    public static void OnWave(int wave)
    {
        MissionsContainer.OnWave();
    }

    public static void OnChallengeCompleted(Challenges.Challenge challenge)
    {
        achievements.OnChallengeCompleted(challenge);

        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("Challenge Name", challenge.asset.name);
        FlurryApi.LogEventWithParams("Challenge Completed", param);
    }

    public static void OnHeal(With with)
    {
        Session.Add(Property.Heal, Who.Player, with, statsMultiplier);
        achievements.OnHeal(with);
    }

    public static void OnRevive(With with)
    {
        Session.Add(Property.Revive, Who.Player, with, 0);
        achievements.OnRevive(with);
    }
    
    public static void OnMooseHead(DamageInfo info)
    {
        if(achievements != null)
        {
            achievements.OnMooseHead(info);
        }
    }

    public static void OnMissionComplete(MissionCompletedType type)
    {
        if(achievements != null)
        {
            achievements.OnMissionCompleted(type);
        }
    }

    public static void OnBossCharge(string categoryName)
    {
        if(achievements != null)
        {
            achievements.OnBossCharge(categoryName);
        }
    }

    public static void OnZombieCategoryDeath(string categoryName)
    {
        // Passes an empty damage-type list to the overload below.
        OnZombieCategoryDeath(categoryName, new With[0]);
    }

    public static void OnZombieCategoryDeath(string categoryName, With[] damageTypes)
    {
        if(achievements != null)
        {
            // Time.frameCount tags the death with the frame it happened in.
            achievements.OnZombieCategoryDeath(categoryName, damageTypes, Time.frameCount);
        }
    }

    public static void OnDailyReward(int i)
    {
        if(achievements != null)
        {
            achievements.OnDailyReward(i);
        }
    }

    private static LevelID level;

    public static void Level(LevelID level)
    {
        GameStatistics.level = level;
    }

    public static LevelID Level()
    {
        return level;
    }

    public static List<SessionEvent> SessionEvents()
    {
        return events;
    }

    /// <summary>
    /// Keeps the event in the session list, which EndSession empties, and also shows it as a HUD
    /// notification.
    /// </summary>
    public static void AddEvent(SessionEventType type, string value, UITexture icon = null)
    {
        SessionEvent e = new SessionEvent();
        e.Type = type;
        e.Value = value;
        e.icon = icon;
        events.Add(e);

        ShowNotification(type, value);
    }

    private static Achievements achievements = new Achievements();
    private static Challenges challenges = new Challenges();
    public static UITexture[] NotificationTextures;
    public static Counters Session = new Counters();
    public static Counters[] Levels = new Counters[6];
    public static Counters Total = new Counters();

    public static void ShowNotification(SessionEventType type, string message)
    {
        // The event type's numeric value selects the texture slot; if the array or slot is
        // missing, the event is still recorded and only the notification is skipped.
        int index = (int)type;
        if(NotificationTextures == null || index >= NotificationTextures.Length)
            return;

        if(NotificationTextures == null || NotificationTextures[index] == null)
            return;

        CGuiMessageHandler.PostMessage(HUDMessage.Pickup, message , NotificationTextures[index]);
    }

    public static void Update(float elapsedTime)
    {
        // Converts seconds to whole milliseconds, so 12.3456 s is stored as 12345.
        Session.SetTime((long)(Mathf.Floor(elapsedTime*1000.0f)));
        challenges.Update(true, true);
        achievements.Update();
    }

    public static void StartSession()
    {
        challenges.Initialize(ChallengeContainer.Instance.Challenges);
        achievements.Initialize(AchievementContainer.achievements);
        MissionsContainer.SessionStart();

        // Clears Session after challenges and achievements are set up for the new run.
        Session.Clear();
        challenges.Update(false, false);  // Already showed them for previous level
    }

    public static void EndSession()
    {
        // Levels has 6 slots, so the level's numeric value must be 0-5; each slot is created the
        // first time that level ends.
        if(Levels[(int)level] == null)
            Levels[(int)level] = new Counters();

        if(Session.Score() > Levels[(int) level].Score())
        {
            // Clear, then Add, copies Session into the slot because the zeroed grid plus Session
            // equals Session; ties keep the older record.
            Levels[(int) level].Clear();
            Levels[(int) level].Add(Session);
        }

        Total.Add(Session);

        // Runs after both copies; clearing earlier would store an empty session.
        Session.Clear(); 
        events.Clear();
    }
}
