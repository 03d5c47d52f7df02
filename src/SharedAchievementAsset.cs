/*
 * Builds one of several fixed achievements chosen by the serialized type field, with each one's
 * parameters hardcoded in Create rather than set on the asset.
 */
using UnityEngine;

public class SharedAchievementAsset : AchievementAsset 
{
	/// <summary>
	/// Unity stores the enum as its underlying number, so inserting or reordering members changes
	/// which achievement existing assets create.
	/// </summary>
	public enum AchievementType
	{
		AcidHouse,
		PetaChamp,
		Unstoppable,
		WildlifeHunter,
		IAmRobot,
		Buginator,
		ThreeIsACrowd,
		Lapdance,
		CrocWrestler,
		StingLikeABee,
        PainAndGain,
        PumpMeUp,
        NextOneOnMe
	}

	public AchievementType type = AchievementType.AcidHouse;

    protected override void Create()
    {
        switch (type)
        {
            case AchievementType.AcidHouse: 
                achievement = new Achievements.AcidHouse(this); 
                break;
            
            case AchievementType.PetaChamp: 
                achievement = new Achievements.PetaChamp(this); 
                break;
            
            case AchievementType.Unstoppable: 
                achievement = new Achievements.Unstoppable(this); 
                break;
            
            case AchievementType.IAmRobot: 
                achievement = new Achievements.IAmARobot(this); 
                break;
            
            case AchievementType.WildlifeHunter: 
                // One MOOSE death whose last damage type is Rifle grants it.
                achievement = new KillEnemyAchievement(this, "MOOSE", 1, GameStatistics.With.Rifle); 
                break;
            
            case AchievementType.Buginator: 
                achievement = new Achievements.Buginator(this, "Larvas", 20); 
                break;
            
            case AchievementType.ThreeIsACrowd: 
                // Five boss-wave deaths of categories other than Boss or Larvas.
                achievement = new Achievements.ThreeIsACrowd(this, 5, new string[] { "Boss", "Larvas" }); 
                break;
            
            case AchievementType.Lapdance: 
                achievement = new Achievements.LapDance(this, "BossAdds", 8); 
                break;

            case AchievementType.CrocWrestler: 
                // Five Croco_Bosses charges in a row with no player hit between them.
                achievement = new Achievements.BossCharge(this, "Croco_Bosses", 5); 
                break;

            case AchievementType.StingLikeABee:
                // One Shanty_boss death whose only damage type is Melee.
                achievement = new Achievements.ExclusiveDamageAchievement(this, "Shanty_boss", GameStatistics.With.Melee);
                break;

            case AchievementType.PainAndGain:
                // Grants when the daily reward event reports 7 or more; PumpMeUp below uses 30.
                achievement = new Achievements.DailyRewardAchievement(this, 7);
                break;

            case AchievementType.PumpMeUp:
                achievement = new Achievements.DailyRewardAchievement(this, 30);
                break;

            case AchievementType.NextOneOnMe:
                // Three Bottle deaths by any weapon.
                achievement = new KillEnemyAchievement(this, "Bottle", 3, GameStatistics.With.Any);
                break;
        }
    }
}
