using UnityEngine;

/// <summary>
/// The stat challenges the game knows: the asset Resources/Challenges/ChallengeContainer, loaded
/// on first use. A completed challenge is kept by its Hash with the player's achievements, so its
/// Hash must differ from every achievement's.
/// </summary>
public class ChallengeContainer : ScriptableObject
{
	public ChallengeAsset[] challenges = new ChallengeAsset[0];

	private static ChallengeContainer loaded;

	public static ChallengeContainer Instance
	{
		get
		{
			if (loaded == null)
				loaded = Resources.Load("Challenges/ChallengeContainer") as ChallengeContainer;
			return loaded;
		}
	}

	public ChallengeAsset[] Challenges
	{
		get { return challenges; }
	}

	public bool IsAchieved(ChallengeAsset asset)
	{
		return PlayerProgress.IsAchieved(asset.Hash);
	}

	/// <summary>
	/// Marks the challenge completed and gives the player its reward license, sub-licenses
	/// included; the reward then shows among the owned rewards, and PlayerUpgrades applies it.
	/// The completion is saved at once (the Achievements area), so that a reward that a later save
	/// of the Items area keeps is never paid again; the reward is saved with the player's progress.
	/// </summary>
	public void CompleteChallenge(ChallengeAsset asset)
	{
		PlayerProgress.GrantAchievement(asset.Hash);
		PlayerProgress.SaveSettings(false, PlayerProgress.ProgressArea.Achievements);

		if (asset.shared.reward != null)
			PlayerProgress.AddConsumableRecursive(asset.shared.reward, 1);
	}
}
