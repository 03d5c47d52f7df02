/*
 * Grants and revokes rewards described as License trees. ActivateLicense and RemoveLicense walk a
 * license and its sub-licenses recursively, adding or using consumables in PlayerProgress. The
 * first-time, Facebook likes and Facebook signup rewards are built on these methods, each guarded
 * by whether the player already holds it. Results are reported in one-button popups. The daily
 * reward screen opens at the current day of a seven-day cycle.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A license paired with the count to grant.
/// </summary>
[Serializable]
public class Reward {
    public License license;
    public int amount;
}

[ Serializable ]
public class LevelReward {
    public Reward reward;
    public int levelRequired;
}

public class RewardsHandling : MonoBehaviour
{

    /// <summary>
    /// Set by the first component to wake; later ones leave it unchanged.
    /// </summary>
    public static RewardsHandling Instance;

    public License cash;
    public License gold;
    public License credits;

    public License[]    masteryAlternatives;

    public Reward[]     recurringReward;
	public LevelReward[] lastDayRewards;
    public Reward       firstTimeReward;

    public EquipOptionAsset facebookSignupReward;
    public License facebookLikesRewards;
    public String[] facebookLikesRewardsNames;
    public String facebookSignupRewardName = String.Empty;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
		// Orders lastDayRewards by levelRequired, lowest first; rewards with equal levels have no
		// guaranteed order.
		Array.Sort( lastDayRewards, delegate(LevelReward lhs, LevelReward rhs) {
			return lhs.levelRequired.CompareTo(rhs.levelRequired);
		});
    }

    public void GiveFirstDailyRewardIfShouldHave()
    {
        // -1 marks a player who never claimed; setting it to 0 makes this grant run only once.
        if (PlayerProgress.Equipment.lastClaimedDailyReward == -1)
        {
            PlayerProgress.Equipment.lastClaimedDailyReward = 0;
            PlayerProgress.Equipment.unclaimedDailyReward = -1;

            ActivateLicense(firstTimeReward.license, firstTimeReward.amount);

            // The new player carries the weapons and the character this reward gives.
            List<int> weapons = new List<int>();
            // Only direct sub-licenses are checked. Weapons replace the whole loadout weapon list,
            // and if several characters appear the last one wins.
            foreach (License.SubLicense sub in firstTimeReward.license.SubLicenses)
            {
                if (sub.License is WeaponOptionAsset)
                    weapons.Add(sub.License.Hash);
                else if (sub.License is CharacterOptionAsset)
                    PlayerProgress.Loadout.Character.Value = sub.License.Hash;
            }
            PlayerProgress.Loadout.Weapons = SafeVariable.ToSafeArray(weapons.ToArray());

            PlayerProgress.SaveSettings(true, PlayerProgress.ProgressArea.Items);
            PlayerProgress.SaveSettings(false, PlayerProgress.ProgressArea.Loadout);
        }
    }

    /// <summary>
    /// Each license uses its own count, not multiplied by its parent's: a root with count 1 holding
    /// a child of count 3, which holds one of count 2, adds 1, 3 and 2.
    /// </summary>
    private void ActivateLicense(License license, int count) {
        PlayerProgress.AddConsumable( license.Hash, count );
        for( int i = 0; i < license.SubLicenses.Length; ++i ) {
            ActivateLicense( license.SubLicenses[ i ].License, license.SubLicenses[ i ].Count );
        }
    }

    private void RemoveLicense(License license, int count) 
    {
        PlayerProgress.UseConsumable( license.Hash, count );
        for (int i = 0; i < license.SubLicenses.Length; ++i) 
        {
            RemoveLicense( license.SubLicenses[i].License, license.SubLicenses[i].Count );
        }
    }
    
    /// <summary>
    /// Picks evenly among alternatives the player does not yet have; the empty check comes before
    /// indexing, so if none is left it returns null.
    /// </summary>
    private License GetRandomMastery()
    {
        List<License> remaining = new List<License>();
        
        foreach(License license in masteryAlternatives)
        {
            if(!PlayerProgress.IsAcquired(license.Hash, true))
            {
                remaining.Add(license);
            }
        }
        
        int rnd = UnityEngine.Random.Range(0, remaining.Count);
        
        if(remaining.Count == 0)
        {
            return null;
        }
        
        
        return remaining[rnd];
    }
    

    private void ShowNotification(String caption, String message)
    {
        GenericPopupContent popupContent = new GenericPopupContent(1);
        popupContent.buttonsResponses[0] = GenericPopup.Response.Close;
        popupContent.buttonsText[0] = MenuLocalized.Instance.Get(MenuLocalizedID.Ok).ToUpper();
        popupContent.caption = caption;
        popupContent.message = message;
        // An empty callback, so the popup only closes.
        popupContent.callback = (dialog_response) => { };

        GenericPopup.Instance.EnqueuePopup(popupContent);
    }

    private void ShowRewardDialog(EquipOptionAsset reward, String caption, String message)
    {
    }

    /// <summary>
    /// Any nonzero acquired count counts as held, which keeps the give and remove methods below
    /// from repeating.
    /// </summary>
    private bool HasReward(License reward)
    {
        return PlayerProgress.GetAcquired(reward.Hash, false) != 0;
    }
    
    public void GiveFacebookLikesRewards()
    {
        if(!HasReward(facebookLikesRewards))
        {
            ActivateLicense(facebookLikesRewards, 1);
            PlayerProgress.SaveSettings(false, PlayerProgress.ProgressArea.Items);

            String rewardsList = String.Empty;

            // Joins the display names with commas, so ["A","B"] gives "A, B"; an empty array
            // leaves the string empty.
            for (int i = 0; i < facebookLikesRewardsNames.Length; ++i)
            {
                rewardsList += (rewardsList.Length > 0 ? ", " : String.Empty);
                rewardsList += facebookLikesRewardsNames[i];
            }

            
            // Uses the reward-dialog path for equipment and a plain notification for anything
            // else.
            if(facebookLikesRewards is EquipOptionAsset)
            {
                ShowRewardDialog((EquipOptionAsset)facebookLikesRewards, MenuLocalized.Instance.Get(MenuLocalizedID.RewardEarned).ToUpper(), 
					MenuLocalized.Instance.Format(MenuLocalizedID.SignedUpOnFacebook, new object[]{rewardsList}).ToUpper());
            }
            else
            {
                ShowNotification(MenuLocalized.Instance.Get(MenuLocalizedID.RewardEarned).ToUpper(), 
					MenuLocalized.Instance.Format(MenuLocalizedID.SignedUpOnFacebook, new object[]{rewardsList}).ToUpper());
            }
        }
    }

    public bool HasFacebookLikesRewards()
    {
        return HasReward(facebookLikesRewards);
    }

    public void RemoveFacebookLikesRewards()
    {
        // Revokes only a held reward, using the same recursive counts as granting, so each nested
        // consumable drops by what it added.
        if (HasReward(facebookLikesRewards))
        {
            RemoveLicense(facebookLikesRewards, 1);
            PlayerProgress.SaveSettings(false, PlayerProgress.ProgressArea.Items);

            String rewardsList = String.Empty;

            for (int i = 0; i < facebookLikesRewardsNames.Length; ++i)
            {
                rewardsList += (rewardsList.Length > 0 ? ", " : String.Empty);
                rewardsList += facebookLikesRewardsNames[i];
            }

            ShowNotification(MenuLocalized.Instance.Get(MenuLocalizedID.RewardLost).ToUpper(), 
				MenuLocalized.Instance.Format(MenuLocalizedID.SignedOutOfFacebook, new object[]{rewardsList}).ToUpper());
        }
    }

    public void GiveFacebookSignupReward()
    {
        // A single signup grant, checked the same way as the likes reward.
        if (!HasReward(facebookSignupReward))
        {
            ActivateLicense(facebookSignupReward, 1);

            if (facebookSignupReward is EquipOptionAsset)
            {
                ShowRewardDialog( facebookSignupReward, MenuLocalized.Instance.Get(MenuLocalizedID.RewardEarned).ToUpper(), 
					MenuLocalized.Instance.Format(MenuLocalizedID.SignedUpOnFacebook, new object[]{facebookSignupRewardName}).ToUpper());
            }
            else
            {
                ShowNotification(MenuLocalized.Instance.Get(MenuLocalizedID.RewardEarned).ToUpper(), 
					MenuLocalized.Instance.Format(MenuLocalizedID.SignedUpOnFacebook, new object[]{facebookSignupRewardName}).ToUpper());
            }
        }
    }

	public void ShowDailyAwards() {
		// Prefers an unclaimed day and falls back to the last claimed one, then maps the result
		// into 0–6: two -1 values give 0, and 9 gives 2.
		int lastDay = PlayerProgress.Equipment.unclaimedDailyReward;
		if( lastDay < 0 ) {
			lastDay = PlayerProgress.Equipment.lastClaimedDailyReward;
		}
		if( lastDay < 0 ) {
			lastDay = 0;
		} else {
			lastDay %= 7;
		}
		DailyRewardScreen.Instance.Show( lastDay );
	}

	public void GiveDailyMissionReward( bool hard, int recurringMission = 1 ) {
	}

	private void RemoveMasteryRewards() {
		PlayerProgress.RemoveAllLoans();
	}
	/// <summary>
	/// Loans rather than grants each item, recursing with each sub-license's own count;
	/// RemoveMasteryRewards takes back every loan at once.
	/// </summary>
	private void AddMasteryRewards(License masteryLicense, int count) {
		PlayerProgress.LoanItem( masteryLicense.Hash, count );
		for( int i = 0; i < masteryLicense.SubLicenses.Length; ++i ) {
			AddMasteryRewards( masteryLicense.SubLicenses[ i ].License, masteryLicense.SubLicenses[ i ].Count );
		}
	}
	public void GiveAdReward(int amount) {
        // Adds the amount of the cash license directly, without walking its sub-licenses.
        PlayerProgress.AddConsumable(cash.Hash, amount);
	}
}
