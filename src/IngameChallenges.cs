/*
 * Keeps a static challenge table and shows its entries one by one in popups; the player's choice
 * loads the level, and the game later tracks which challenge applies while playing.
 * SetActiveChallenges must run before ShowChallengeSelection or DisplayChallenge. A popup callback
 * does one of three things: moves to the next entry, sets selectedChallenge and calls
 * StartSelectedChallenge, or stores an exit marker. ActivateFirstChallenge then sets
 * activeChallenge for the level being played, and CheckChallenge marks it completed once a score
 * beats its target.
 */
using UnityEngine;
using System;

public abstract class IngameChallenges 
{
	static ChallengeTable currentChallenges;
	/// <summary>
	/// Null means no choice was made, so ActivateFirstChallenge accepts any matching entry; the
	/// exit marker matches no table entry by reference, which leaves activeChallenge null.
	/// </summary>
	static ChallengeEntry selectedChallenge;
	static ChallengeEntry activeChallenge;

    public static ChallengeEntry ActiveChallenge { get { return activeChallenge; } }

	public static void SetActiveChallenges(ChallengeTable table)
    {
		currentChallenges = table;
	}

	public static void ShowChallengeSelection() {
		DisplayChallenge (0);
	}

	public static void DisplayChallenge(int index)
    {
		selectedChallenge = null;
		
		// When no table is set, the total stays 0 and the range check returns before the table is
		// read.
		int totalChallenges = 0;
		if (currentChallenges != null) {
			totalChallenges = currentChallenges.entries.Length;
			if(totalChallenges==0)
				return;
		}
		
		if (index < 0 || index >=totalChallenges)
			return;

		ChallengeEntry challenge = currentChallenges.entries [index];
		// A single entry gets no Next button, so there is no cycling.
		if (totalChallenges > 1)
        {
			GenericPopupContent popup = new GenericPopupContent(3);//3 buttons
			popup.buttonsText[0] = MenuLocalized.Instance.Get(MenuLocalizedID.Next).ToUpper();
			popup.buttonsResponses[0] = 0;
			popup.buttonsText[1] = MenuLocalized.Instance.Get(MenuLocalizedID.Accept).ToUpper();
			popup.buttonsResponses[1] = 1;
			popup.buttonsText[2] = MenuLocalized.Instance.Get(MenuLocalizedID.Exit).ToUpper();
			popup.buttonsResponses[2] = 2;

			popup.caption = MenuLocalized.Instance.Format(MenuLocalizedID.FB_Challenge_Caption, index + 1, totalChallenges).ToUpper();
			popup.message = MenuLocalized.Instance.Format(MenuLocalizedID.FB_Challenge_Content , challenge.TableID,  challenge.ScoreValue).ToUpper();
			
			popup.callback = delegate(int callbackResponse) {
				if (callbackResponse == 0)
				{	
					// Next wraps around: with 3 entries at index 2, (2+3+1)%3 gives 0, the first
					// entry.
					DisplayChallenge((index + totalChallenges + 1)%totalChallenges);
				}
				else if (callbackResponse == 1)
				{
					selectedChallenge = challenge;
					StartSelectedChallenge();
				}
				else if (callbackResponse == 2)
                {   selectedChallenge = new ChallengeEntry(){ChallengeID="-1", TableID="-1"};
				}
			};
			
			GenericPopup.Instance.EnqueuePopup(popup);
		}else{
			GenericPopupContent popup = new GenericPopupContent(2);//2 buttons
			popup.buttonsText[0] = MenuLocalized.Instance.Get(MenuLocalizedID.Accept).ToUpper();
			popup.buttonsResponses[0] = 0;
			popup.buttonsText[1] = MenuLocalized.Instance.Get(MenuLocalizedID.Exit).ToUpper();
			popup.buttonsResponses[1] = 1;
			
			popup.caption = MenuLocalized.Instance.Format(MenuLocalizedID.FB_Challenge_Caption, index + 1, totalChallenges).ToUpper();
			popup.message = MenuLocalized.Instance.Format(MenuLocalizedID.FB_Challenge_Content , challenge.TableID,  challenge.ScoreValue).ToUpper();
			
			popup.callback = delegate(int callbackResponse) {
				if (callbackResponse == 0)
				{				
					selectedChallenge = challenge;
					StartSelectedChallenge();
				}
				else if (callbackResponse == 1)
				{
					selectedChallenge = new ChallengeEntry(){ChallengeID="-1", TableID="-1"};
				}
			};
			
			GenericPopup.Instance.EnqueuePopup(popup);
		}
	}

	public static void StartSelectedChallenge()
    {
		if (selectedChallenge == null)
			return;
		
		// TableID holds the leaderboard index as a decimal string, which is parsed here.
		int lbHash = int.Parse(selectedChallenge.TableID);
		LevelOptionAsset lvlData = LevelOptionAsset.GetByLeaderboardIndex(lbHash);
		// If the player has not acquired the level, nothing loads and the selection is kept.
		if( PlayerProgress.IsAcquired(lvlData.Hash, true))
           Loader.LoadScene(lvlData);
	}

	public static void ActivateFirstChallenge(LevelOptionAsset level) {
		activeChallenge = null;
		if (currentChallenges != null) 
        {
			// The leaderboard for the current difficulty is what each entry's TableID is matched
			// against.
			int lbHash = level.Stats.leaderboards[(int)GlobalGameSettings.difficulty.enumValue].hash;
			foreach (ChallengeEntry entry in currentChallenges.entries) 
            {
				if (entry.IsCompleted)
					continue;
				
				if (int.Parse(entry.TableID) == lbHash)
                {
					// When a challenge was chosen, only that same instance qualifies, even if
					// another entry has the same table.
					if (selectedChallenge != null && selectedChallenge != entry)
						continue;
					
					activeChallenge = entry;
					return;
				}
			}		
		}

		return;
	}

	public static bool CheckChallenge(int compareScore)
    {
		if (activeChallenge == null || activeChallenge.IsCompleted)
			return false;
		
		// IsCompleted takes the strict comparison, so a 500 target needs 501; once true, the check
		// above stops it from being reported twice.
		if (activeChallenge.IsCompleted = (activeChallenge.ScoreIntValue < compareScore))
        {
            Zenlatec.FbCompleteChallenge(activeChallenge.ChallengeID, activeChallenge.ChallengerID, null);
			return true;
        }
        return false;
	}
}
