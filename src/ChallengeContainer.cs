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
	/// Both are saved with the player's progress (the Achievements and Items areas).
	/// </summary>
	public void CompleteChallenge(ChallengeAsset asset)
	{
		PlayerProgress.GrantAchievement(asset.Hash);

		if (asset.shared.reward != null)
			PlayerProgress.AddConsumableRecursive(asset.shared.reward, 1);
	}
}
