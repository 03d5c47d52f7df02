/*
 * Asset that builds a MultiWeaponKillAchievement from its nested serialized settings, where the
 * inspector limits the minimum damage source count to 1 through 17.
 */
using static Challenges;
using System;
using UnityEngine;

public class MultiWeaponKillAchievementAsset : AchievementAsset
{
    public Settings settings;

    protected override void Create()
    {
        achievement = new MultiWeaponKillAchievement(this, settings.zombieCategory, settings.minDamageSources);
    }

    [Serializable]
    public class Settings
    {
        public string zombieCategory;
        [Tooltip("Amount of damage sources needed to grant achievement")]
        [Range(1, 17)]
        public int minDamageSources;
    }
}
