/*
 * Tracks achievement progress by passing game events on to a list of achievement objects, each of
 * which keeps its own counters or flags and calls Grant when its condition holds. Initialize uses
 * PlayerProgress to split the given achievements into remaining and completed, then runs OnInit so
 * each remaining one can see both lists. Every On* event method forwards only to the remaining
 * list. Grant marks an achievement at once, but it stays in the remaining list, still receiving
 * events, until Update moves it to completed. The nested subclasses override just the hooks they
 * need and leave the rest empty.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using static Challenges;

public class Achievements
{
    /// <summary>
    /// Base class that holds the grant state and the asset supplying the hash, icon and
    /// localization keys; the virtual hooks do nothing unless a subclass overrides them.
    /// </summary>
    public class Achievement
    {
        /// <summary>
        /// Set only by Grant; Achievements.Update reads it to move the achievement to the completed
        /// list.
        /// </summary>
        public bool granted = false;
        public int index;
        public UITexture icon;

        protected AchievementAsset asset;

        public Achievement(AchievementAsset asset)
        {
            this.asset = asset;
            // The asset hash serves as the id that RegisterAchievement checks against
            // PlayerProgress.
            index = asset.Hash;
            icon = asset.icon;
        }

        public void Grant()
        {
            // The flag makes Grant idempotent, so subclasses may call it on every matching event
            // without reporting twice to the container or the session log.
            if (granted == false)
            {
                AchievementContainer.instance.GrantAchievement(asset);
                granted = true;

                var localized = AchievementsLocalized.Instance;
                // Falls back to the unlocalized asset name when no localization instance exists,
                // while the getters below return an empty string in that case.
                var assetTitle = localized != null ? localized.Get(asset.shared.name) : asset.name;

                GameStatistics.AddEvent(SessionEventType.AchievementEarned, assetTitle, asset.icon);
            }
        }

        public virtual void OnBoss() { }
        public virtual void OnKill(GameStatistics.Who who, GameStatistics.With with) { }
        public virtual void OnHit(GameStatistics.Who who, GameStatistics.With with, int amount) { }
        public virtual void OnHeal(GameStatistics.With with) { }
        public virtual void OnRevive(GameStatistics.With with) { }
        public virtual void OnMooseHead(DamageInfo info) { }
        public virtual void OnChallengeCompleted(Challenge challenge) { }
        public virtual void OnMove() { }
        public virtual void OnGold(int amount) { }
        public virtual void OnLevelEarned(int level) { }
        public virtual void OnMissionCompleted(MissionCompletedType type) { }
        public virtual void OnZombieDeath(string category, GameStatistics.With[] damageTypes, int currentFrame) { }
        public virtual void OnBossCharge(string category) { }
        public virtual void OnDailyReward(int i) { }
        public virtual void OnAchievementInit(IList<Achievement> remaining, IList<Achievement> achieved) { }

        public string GetDescription()
        {
            var localized = AchievementsLocalized.Instance;
            return localized != null ? localized.Get(asset.shared.description) : String.Empty;
        }

        public string GetTitle()
        {
            var l = AchievementsLocalized.Instance;
            return l != null ? l.Get(asset.shared.name) : String.Empty;
        }

        public string GetSummary()
        {
            var l = AchievementsLocalized.Instance;
            return l != null ? l.Get(asset.shared.name) + " - " + l.Get(asset.shared.description) : String.Empty;
        }

        public bool IsHidden()
        {
            if (asset == null)
                return false;

            return asset.shared.hidden;
        }
    }

    /// <summary>
    /// Grants at the boss event unless a MedKit heal was reported earlier; the flag never resets,
    /// so one MedKit heal blocks this instance for good.
    /// </summary>
    public class IAmARobot : Achievement
    {
        private bool medkitsUsed;

        public IAmARobot(AchievementAsset asset) : base(asset)
        {
        }

        public override void OnBoss()
        {
            if (!medkitsUsed)
                Grant();
        }

        public override void OnHeal(GameStatistics.With with)
        {
            if (with == GameStatistics.With.MedKit)
                medkitsUsed = true;
        }
    }
    public class ZombieStreakAchievement : Achievement
    {
        private int count;
        private int targetCount;

        public ZombieStreakAchievement(AchievementAsset asset, int targetCount) : base(asset)
        {
            this.targetCount = targetCount;
        }

        /// <summary>
        /// Counts zombie kills since the player was last hit: with targetCount 10, ten zombie kills
        /// with no player hit between them grant it, while a hit after kill 9 restarts from zero.
        /// </summary>
        public override void OnKill(GameStatistics.Who who, GameStatistics.With with)
        {
            if (who == GameStatistics.Who.Zombie)
            {
                count++;

                // Equality is enough because the count rises by one per kill; later kills pass the
                // target and do not call Grant again.
                if (count == targetCount)
                    Grant();
            }
        }

        public override void OnHit(GameStatistics.Who who, GameStatistics.With with, int amount)
        {
            if (who == GameStatistics.Who.Player)
                count = 0;
        }
    }
    public class KillZombiesWithAchievement : Achievement
    {
        private int count;
        private int targetCount;
        private GameStatistics.With with;

        public KillZombiesWithAchievement(AchievementAsset asset, GameStatistics.With with, int targetCount) : base(asset)
        {
            this.with = with;
            this.targetCount = targetCount;
        }

        public override void OnKill(GameStatistics.Who who, GameStatistics.With with)
        {
            // Both the victim and the weapon must match; the count never resets, so matching kills
            // add up across any number of events.
            if (who == GameStatistics.Who.Zombie && with == this.with)
            {
                count++;

                if (count == targetCount)
                    Grant();
            }
        }
    }
    /// <summary>
    /// Starts out successful and loses that on the first player hit, so a boss event grants only if
    /// the player was never hit while this instance was tracking.
    /// </summary>
    public class Unstoppable : Achievement
    {
        private bool success = true;

        public Unstoppable(AchievementAsset asset) : base(asset)
        {
        }

        public override void OnBoss()
        {
            if (success)
                Grant();
        }

        public override void OnHit(GameStatistics.Who who, GameStatistics.With with, int amount)
        {
            if (who == GameStatistics.Who.Player)
                success = false;
        }
    }
    public class AcidHouse : Achievement
    {
        private bool success = false;

        public AcidHouse(AchievementAsset asset) : base(asset)
        {
        }

        /// <summary>
        /// Arms the achievement only when the boss event fires on the Cabin level; on other levels
        /// success keeps its earlier value.
        /// </summary>
        public override void OnBoss()
        {
            if (GameStatistics.Level() != LevelID.Cabin)
                return;

            success = true;
        }

        public override void OnHit(GameStatistics.Who who, GameStatistics.With with, int amount)
        {
            // Any hit event whose who is Boss disarms it until the next Cabin boss event, so the
            // boss must die with no such hit reported after arming.
            if (who == GameStatistics.Who.Boss)
                success = false;
        }

        public override void OnKill(GameStatistics.Who who, GameStatistics.With with)
        {
            if (success && who == GameStatistics.Who.Boss)
                Grant();
        }
    }
    public class PetaChamp : Achievement
    {
        private bool success = false;

        public PetaChamp(AchievementAsset asset) : base(asset)
        {
        }

        public override void OnBoss()
        {
            if (GameStatistics.Level() != LevelID.Cabin)
                return;

            success = true;
        }

        public override void OnKill(GameStatistics.Who who, GameStatistics.With with)
        {
            if (success && who == GameStatistics.Who.Boss)
                Grant();
        }

        /// <summary>
        /// A Larvas death after arming disarms it, so the boss kill grants only if no Larvas died
        /// since the Cabin boss event.
        /// </summary>
        public override void OnZombieDeath(string category, GameStatistics.With[] damageTypes, int currentFrame)
        {
            if (success && category == "Larvas")
                success = false;
        }
    }
    public class BossKiller : Achievement
    {
        private LevelID targetLevel;

        public BossKiller(AchievementAsset asset, LevelID level) : base(asset)
        {
            targetLevel = level;
        }

        public override void OnKill(GameStatistics.Who who, GameStatistics.With with)
        {
            // The level is read when the kill happens, not when the achievement is built.
            if (GameStatistics.Level() == targetLevel && who == GameStatistics.Who.Boss)
                Grant();
        }
    }
    public class GoldEarn : Achievement
    {
        private int targetCount;

        public GoldEarn(AchievementAsset asset, int targetCount) : base(asset)
        {
            this.targetCount = targetCount;
        }

        public override void OnGold(int amount)
        {
            // Compares each reported amount on its own, not a running total: with targetCount 500,
            // one event of 600 grants and two events of 300 do not.
            if (amount >= targetCount)
                Grant();
        }
    }
    public class LevelEarn : Achievement
    {
        private int targetLevel;

        public LevelEarn(AchievementAsset asset, int targetLevel) : base(asset)
        {
            this.targetLevel = targetLevel;
        }

        public override void OnLevelEarned(int levelReached)
        {
            // Using >= lets a jump past the target still grant, e.g. target 5 and reported level
            // 7.
            if (levelReached >= targetLevel)
                Grant();
        }
    }
    public class MissionAchievement : Achievement
    {
        private MissionCompletedType type;
        private string name;

        public MissionAchievement(AchievementAsset asset, MissionCompletedType type) : base(asset)
        {
            this.type = type;
        }

        public override void OnMissionCompleted(MissionCompletedType type)
        {
            // Grants when the configured type is greater than or equal to the reported one,
            // comparing the enum's underlying values.
            if (this.type >= type)
                Grant();
        }
    }
    public class LapDance : Achievement
    {
        private int count;
        private int targetCount;
        private string categoryName;

        public LapDance(AchievementAsset asset, string categoryName, int count) : base(asset)
        {
            this.categoryName = categoryName;
            this.targetCount = count;
            this.count = 0;
        }

        public override void OnZombieDeath(string category, GameStatistics.With[] damageTypes, int currentFrame)
        {
            // Only deaths during a boss wave count; the count carries across waves and is never
            // reset.
            if (WaveManager.IsBosswave == false)
                return;

            if (categoryName == category)
                if (++count >= targetCount)
                    Grant();
        }
    }
    public class Buginator : Achievement
    {
        private int count;
        private int targetCount;
        private string categoryName;

        public Buginator(AchievementAsset asset, string categoryName, int count) : base(asset)
        {
            this.categoryName = categoryName;
            this.targetCount = count;
            this.count = 0;
        }

        public override void OnZombieDeath(string category, GameStatistics.With[] damageTypes, int currentFrame)
        {
            // Same boss-wave-only, never-reset counting as LapDance.
            if (WaveManager.IsBosswave == false)
                return;

            if (categoryName == category)
                if (++count >= targetCount)
                    Grant();
        }
    }
    public class ThreeIsACrowd : Achievement
    {
        private int count;
        private int targetCount;
        private string[] excludeCategories;

        public ThreeIsACrowd(AchievementAsset asset, int count, params string[] excludeCategories) : base(asset)
        {
            this.excludeCategories = excludeCategories;
            this.targetCount = count;
            this.count = 0;
        }

        public override void OnZombieDeath(string category, GameStatistics.With[] damageTypes, int currentFrame)
        {
            if (WaveManager.IsBosswave == false)
                return;

            // Counts boss-wave deaths of any category not excluded: with Boss and Larvas excluded
            // and a count of 5, five other deaths grant it.
            if (IsOkCategory(category))
                if (++count >= targetCount)
                    Grant();
        }

        private bool IsOkCategory(string category)
        {
            var exclude = excludeCategories;
            for (int i = 0; i < exclude.Length; i++)
                if (category == exclude[i])
                    return false;

            return true;
        }
    }
    public class ChallengeCompleted : Achievement
    {
        private ChallengeAsset challenge;

        public ChallengeCompleted(AchievementAsset asset, ChallengeAsset challenge) : base(asset)
        {
            this.challenge = challenge;
        }

        public override void OnChallengeCompleted(Challenge challenge)
        {
            // Matches by asset reference, so only a challenge built from this exact ChallengeAsset
            // grants it.
            if (this.challenge == challenge.asset)
                Grant();
        }
    }
    public class BossCharge : Achievement
    {
        protected readonly string m_bossCategory;
        protected readonly int m_chargeCount;
        protected int m_count;

        public BossCharge(AchievementAsset asset, string category, int chargeCount) : base(asset)
        {
            m_bossCategory = category;
            m_chargeCount = chargeCount;
        }

        public override void OnBossCharge(string category)
        {
            var categoryMatch = m_bossCategory == category; 
            // A null or empty configured category matches every boss charge.
            categoryMatch |= string.IsNullOrEmpty(m_bossCategory);

            if (categoryMatch)
                if (++m_count >= m_chargeCount)
                    Grant();
        }

        public override void OnHit(GameStatistics.Who who, GameStatistics.With with, int amount)
        {
            // A player hit resets the run, so the charges must come in a row with no player hit
            // between them.
            if (who == GameStatistics.Who.Player)
                m_count = 0;
        }
    }
    public class ExclusiveDamageAchievement : Achievement
    {
        private string m_category;
        private GameStatistics.With m_with;

        public ExclusiveDamageAchievement(AchievementAsset asset, string category, GameStatistics.With with) : base(asset)
        {
            m_category = category;
            m_with = with;
        }

        public override void OnZombieDeath(string category, GameStatistics.With[] damageTypes, int currentFrame)
        {
            // Needs the configured category and exactly one damage source, which must be the
            // configured weapon; one death that meets all three grants it.
            var single = damageTypes.Length == 1;
            var sameCategory = category == m_category;
            var sameWeapon = damageTypes.GetKiller() == m_with;

            if (single && sameCategory && sameWeapon) Grant();
        }
    }
    public class DailyRewardAchievement : Achievement
    {
        private int m_days;

        public DailyRewardAchievement(AchievementAsset asset, int daysTillTriggered) : base(asset)
        {
            m_days = daysTillTriggered;
        }

        public override void OnDailyReward(int i)
        {
            // Grants once the reported value reaches the configured days, e.g. with 7 any value
            // from 7 up.
            if (m_days <= i) Grant();
        }
    }





    /// <summary>
    /// Achievements still being tracked; events go only to these.
    /// </summary>
    private List<Achievement> achievements = new List<Achievement>();
    /// <summary>
    /// Achievements that PlayerProgress already held at registration, plus those Update has moved
    /// here.
    /// </summary>
    private List<Achievement> completed = new List<Achievement>();

    private void RegisterAchievement(Achievement achievement)
    {
        // Achievements already achieved skip event tracking entirely.
        if (!PlayerProgress.IsAchieved(achievement.index))
            achievements.Add(achievement);
        else
            completed.Add(achievement);
    }

    public void OnKill(GameStatistics.Who who, GameStatistics.With with)
    {
        achievements.ForEach((achievement) => { achievement.OnKill(who, with); });
    }

    public void OnHit(GameStatistics.Who who, GameStatistics.With with, int damage)
    {
        achievements.ForEach((achievement) => { achievement.OnHit(who, with, damage); });
    }

    public void OnBoss()
    {
        achievements.ForEach((achievement) => { achievement.OnBoss(); });
    }

    public void OnHeal(GameStatistics.With with)
    {
        achievements.ForEach((achievement) => { achievement.OnHeal(with); });
    }

    public void OnRevive(GameStatistics.With with)
    {
        achievements.ForEach((achievement) => { achievement.OnRevive(with); });
    }

    public void OnMooseHead(DamageInfo info)
    {
        achievements.ForEach((achievement) => { achievement.OnMooseHead(info); });
    }

    public void OnChallengeCompleted(Challenge challenge)
    {
        achievements.ForEach((achievement) => { achievement.OnChallengeCompleted(challenge); });
    }

    public void OnMove()
    {
        achievements.ForEach((achievement) => { achievement.OnMove(); });
    }

    public void OnGold(int goldEarned)
    {
        achievements.ForEach((achievement) => { achievement.OnGold(goldEarned); });
    }

    public void OnLevelReached(int levelReached)
    {
        achievements.ForEach((achievement) => { achievement.OnLevelEarned(levelReached); });
    }

    public void OnMissionCompleted(MissionCompletedType type)
    {
        achievements.ForEach((achievement) => { achievement.OnMissionCompleted(type); });
    }

    public void OnZombieCategoryDeath(string category, GameStatistics.With[] damageTypes, int currentFrame)
    {
        achievements.ForEach((achievement) => { achievement.OnZombieDeath(category, damageTypes, currentFrame); });
    }

    public void OnBossCharge(string category)
    {
        achievements.ForEach((achievement) => { achievement.OnBossCharge(category); });
    }

    public void OnDailyReward(int i)
    {
        achievements.ForEach(obj => { obj.OnDailyReward(i); });
    }

    public void OnInit()
    {
        // Each remaining achievement receives the live lists, not copies.
        achievements.ForEach((achievement) => { achievement.OnAchievementInit(achievements, completed); });
    }

    public void Initialize(IList<Achievement> achievementList)
    {
        // Clearing first lets Initialize run again without duplicating entries.
        achievements.Clear();
        completed.Clear();

        try
        {
            // A null entry throws on achievement.index inside RegisterAchievement and ends the
            // loop, so entries after it stay unregistered, though OnInit still runs.
            foreach (var achievement in achievementList)
                RegisterAchievement(achievement);
        }
        catch (NullReferenceException exc)
        {
            Debug.LogError("Achievement is null!");
            Debug.LogException(exc);
        }

        OnInit();
    }

    public void Update()
    {
        // The index moves on only when nothing was removed, because RemoveAt shifts the next
        // element into slot i: with [a granted, b granted, c], both a and b move and c ends at
        // index 0.
        for (int i = 0; i < achievements.Count; )
        {
            if (achievements[i].granted)
            {
                completed.Add(achievements[i]);
                achievements.RemoveAt(i);
            }
            else i++;
        }
    }

    public IList<Achievement> GetCompleted()
    {
        // Read-only wrappers over the live lists, so they show later Update changes while callers
        // cannot modify them.
        return completed.AsReadOnly();
    }

    public IList<Achievement> GetRemaining()
    {
        return achievements.AsReadOnly();
    }
}

public static class GamestatisticsWithExtension
{
    /// <summary>
    /// Takes the last entry as the killing damage type; an empty array yields With.Any.
    /// </summary>
    public static GameStatistics.With GetKiller(this GameStatistics.With[] with)
    {
        return with.Length > 0 ? with[with.Length - 1] : GameStatistics.With.Any;
    }
}
