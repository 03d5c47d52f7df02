/*
 * Tracks which game challenges are finished by summing statistics counters against each
 * challenge's target and moving finished ones from a remaining list to a completed list.
 * Initialize builds the remaining list from assets. Update and DryRun read the Total and Session
 * statistics into a shared counter, possibly across several calls, and only test challenges once
 * both reads have reached the end of their data. GetDescription, GetTitle and GetDetails turn a
 * challenge into display text through localized format strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;


public class Challenges
{
	/// <summary>
	/// One challenge: a statistic (property, who, with) whose summed value must reach count.
	/// </summary>
	public class Challenge
	{
		public GameStatistics.Property property;
		public GameStatistics.Who who;
		public GameStatistics.With with;
		public int count;
		/// <summary>
		/// Value of the sum at which the challenge counts as unlocked; negative or zero means
		/// isUnlocked always returns false.
		/// </summary>
		private int unlockCount;
		public ChallengeAsset asset;

		public Challenge (GameStatistics.Property property, GameStatistics.Who who, GameStatistics.With with, int count, ChallengeAsset asset)
		{
			this.property = property;
			this.who = who;
			this.with = with;
			this.count = count;
			this.asset = asset;
			
			// With count 150 and asset.shared.count 50, unlockCount is 100: unlocked at a sum of
			// 100 and complete at 150.
			this.unlockCount = count - this.asset.shared.count;
		}

		/// <summary>
		/// True once the summed counter for this challenge's property, who and with reaches count.
		/// </summary>
		public bool Check (GameStatistics.Counters counters)
		{
			int sum = counters.Sum (property, who, with);
			return sum >= count;
		}

		/// <summary>
		/// Both tests must hold, so a challenge whose unlockCount is not above zero never reports
		/// as unlocked.
		/// </summary>
		public bool isUnlocked (GameStatistics.Counters counters)
		{
			int sum = counters.Sum (property, who, with);
			return unlockCount > 0 && sum >= unlockCount;
		}

		[Obsolete("Get details has no proper translations yet. See getdescription.",true)]
		public string GetProgressString (GameStatistics.Counters counters)
		{
			int sum = counters.Sum (property, who, with);
			if (sum < unlockCount) {
				return "not yet unlocked";
			}
			// Progress is measured from the unlock point: with unlockCount 100, count 150 and sum
			// 120 this gives "20 / 50".
			return (sum - unlockCount) + " / " + (count - unlockCount) + " "
			+ property.ToString () + "s with " + with.ToString ();
		}
	}

	/// <summary>
	/// Position reached so far in the Total statistics data; Update and DryRun resume from here on
	/// the next call and reset it to 0 after a full pass.
	/// </summary>
	int totalCounterPos;
	/// <summary>
	/// Same as totalCounterPos but for the Session statistics data.
	/// </summary>
	int sessionCounterPos;
	/// <summary>
	/// Accumulates counters across calls until both positions reach their data size, then is
	/// cleared after challenges are checked.
	/// </summary>
	GameStatistics.Counters updateCounter = new GameStatistics.Counters ();

	/// <summary>
	/// Challenges not yet completed; entries move to completed when Check succeeds.
	/// </summary>
	List<Challenge> challenges = new List<Challenge> ();
	List<Challenge> completed = new List<Challenge> ();

	public Challenges ()
	{
	}

	void RegisterChallenge (Challenge challenge)
	{
		this.challenges.Add (challenge);
	}

	void RegisterChallenge (GameStatistics.Property property, GameStatistics.Who who,
	                        GameStatistics.With with, int count, ChallengeAsset asset)
	{
		this.challenges.Add (new Challenge (property, who, with, count, asset));
	}

	[Obsolete("GetTitle has no proper translation yet. See getdescription.")]
	public string GetTitle (Challenge challenge)
	{
		var l = ChallengeLocalized.Instance;
		switch (challenge.property) {
		case GameStatistics.Property.Kill:
			return string.Format(l._Kill_With_Linebreaks_Upper, challenge.asset.shared.count, challenge.with.ToString().ToUpper());
		case GameStatistics.Property.Headshot:
			return string.Format(l._Headshot_With_Linebreaks_Upper, challenge.asset.shared.count, challenge.with.ToString().ToUpper());
		case GameStatistics.Property.Damage:
			return string.Format(l._Take_Damage_Upper, challenge.asset.shared.count);
		case GameStatistics.Property.Heal:
                var itemNames=ItemNamesLocalized.Instance;
			// Heal challenges name the medkit item when with is MedKit and the bandage item for
			// any other value.
			return string.Format(l._Use_Amount_Upper, challenge.asset.shared.count,challenge.with==GameStatistics.With.MedKit? itemNames._MedKit_Upper : itemNames._Bandage_Upper );
		case GameStatistics.Property.Move: 
			// Integer division truncates, so a count of 250000 shows as 2.
			int km = challenge.asset.shared.count / 100000;
			return string.Format(l._Move_Km_Upper, km);
		case GameStatistics.Property.ExplosiveMultiHit:
			return string.Format(l._Multihit_With_Linebreaks_Upper, challenge.asset.shared.count, challenge.with.ToString().ToUpper());
		default:
			return "UNKNOWN";
		}
	}

	[Obsolete("Get details has no proper translations yet. See getdescription.",true)]
	public string GetDetails(Challenge challenge	,bool completed)
	{
		// Fresh counters read from position 0 of both Total and Session with factor 1.0, so
		// progress reflects all recorded data rather than the incremental updateCounter.
		GameStatistics.Counters counters = new GameStatistics.Counters ();
		counters.Clear ();
		counters.Add (GameStatistics.Total, 0, 1.0f);
		counters.Add (GameStatistics.Session, 0, 1.0f);

		var l = ChallengeLocalized.Instance;

		string details=string.Empty;

		switch (challenge.property) {
		case GameStatistics.Property.Kill:			
			details= string.Format(l._Kill_With_Linebreaks_Upper, challenge.asset.shared.count, challenge.with.ToString().ToUpper());
			if(!completed)
			{
				details+="\nProgress: "+challenge.GetProgressString(counters);
			}
			break;
		case GameStatistics.Property.Headshot:
			details= string.Format(l._Headshot_With_Linebreaks_Upper, challenge.asset.shared.count, challenge.with.ToString().ToUpper());
			if(!completed)
			{
				details+="\nProgress: "+challenge.GetProgressString(counters);
			}
			break;
		case GameStatistics.Property.Damage:
			details= string.Format(l._Take_Damage_Upper, challenge.asset.shared.count);
			if(!completed)
			{
				details+="\nProgress: "+challenge.GetProgressString(counters);
			}
			break;
		case GameStatistics.Property.Heal:
                var itemNames=ItemNamesLocalized.Instance;
			details= string.Format(l._Use_Amount_Upper, challenge.asset.shared.count,challenge.with==GameStatistics.With.MedKit? itemNames._MedKit_Upper : itemNames._Bandage_Upper );
			if(!completed)
			{
				details+="\nProgress: "+challenge.GetProgressString(counters);
			}
			break;
		case GameStatistics.Property.Move: 
			int km = challenge.asset.shared.count / 100000;
			details= string.Format(l._Move_Km_Upper, km);
			if(!completed)
			{
				details+="\nProgress: "+challenge.GetProgressString(counters);
			}
			break;
		case GameStatistics.Property.ExplosiveMultiHit:
			details=string.Format(l._Multihit_With_Linebreaks_Upper, challenge.asset.shared.count, challenge.with.ToString().ToUpper());
			if(!completed)
			{
				details+="\nProgress: "+challenge.GetProgressString(counters);
			}
			break;
		default:
			details= "UNKNOWN";
			break;
		}

		return details;
	}

	/// <summary>
	/// Picks a localized format by property, fills in the shared count and the translated with
	/// value, and uppercases the result; useLineBreaks only matters for Kill, Headshot and
	/// ExplosiveMultiHit.
	/// </summary>
	public static string GetDescription(Challenge challenge,bool useLineBreaks=true)
	{
		var l = ChallengeLocalized.Instance;
	
		int count = challenge.asset.shared.count;
		var with = PropertyTranslation.get (challenge.with);

		switch (challenge.property) {
		case GameStatistics.Property.Kill:
				if(useLineBreaks)
					return (string.Format(l._Kill_With_Linebreaks_Upper, count, with).ToUpper ());
				else
					return (string.Format(l._Kill_With_Upper, count, with).ToUpper ());
		case GameStatistics.Property.Headshot:
				if(useLineBreaks)
					return (string.Format(l._Headshot_With_Linebreaks_Upper, count, with).ToUpper ());
				else
					return (string.Format(l._Headshot_With_Upper, count, with).ToUpper ());
		case GameStatistics.Property.Damage:
			return (string.Format(l._Take_Damage_Upper, count).ToUpper ());
		case GameStatistics.Property.Heal:
			return (string.Format(l._Use_Amount_Upper, count,with).ToUpper ());
		case GameStatistics.Property.Move: 
			int km = count / 100000;
			return (string.Format(l._Move_Km_Upper, km).ToUpper ());
		case GameStatistics.Property.ExplosiveMultiHit:
				if(useLineBreaks)
					return (string.Format(l._Multihit_With_Linebreaks_Upper, count, with).ToUpper ());
				else
					return (string.Format(l._Multihit_With_Upper, count, with).ToUpper ());
		default:
			// Unrecognised properties fall back to the localized unknown text rather than
			// throwing.
			return l._Unknown;
		}
	}

	public void Update (bool partialUpdate, bool showEvent)
	{
		// Factor passed to each Add call: 0.1 for a partial update, 1.0 otherwise.
		float factor = partialUpdate ? 0.1f : 1.0f;

		// Only read more data when this source still has unread entries; the returned position is
		// kept for the next call.
		if (totalCounterPos != GameStatistics.Total.GetDataSize ()) {
			this.totalCounterPos = updateCounter.Add (GameStatistics.Total, totalCounterPos, factor);
		}

		if (sessionCounterPos != GameStatistics.Session.GetDataSize ()) {
			this.sessionCounterPos = updateCounter.Add (GameStatistics.Session, sessionCounterPos, factor);
		}

		// Challenges are tested only after both positions are complete; otherwise the call returns
		// and the next call continues reading.
		if (totalCounterPos != GameStatistics.Session.GetDataSize ()
		    || sessionCounterPos != GameStatistics.Session.GetDataSize ())
			return;

		this.totalCounterPos = 0;
		this.sessionCounterPos = 0;

		// The index advances only when no element was removed, because RemoveAt shifts the next
		// challenge into position i.
		for (int i = 0; i < challenges.Count; ) {
			if (challenges [i].Check (updateCounter)) {
				// Events are raised only when showEvent is set; the completion record below is
				// written either way.
				if (showEvent) {
					GameStatistics.AddEvent (SessionEventType.ChallengeCompleted, GetDescription (challenges [i]));
					GameStatistics.OnChallengeCompleted(challenges [i]);

					var unlocks=challenges [i].asset.unlocksChallenge;
					// A completed challenge may name a follow-up challenge, which is announced as
					// unlocked.
					if(unlocks!=null)
					{
						var unlocksChallenge=unlocks.GetChallenge();
						GameStatistics.AddEvent (SessionEventType.ChallengeUnlocked, GetDescription (unlocksChallenge));
					}
				}
			
				// Completion is recorded in the container only if not already achieved, so
				// repeated passes do not complete the same asset twice.
				if(!ChallengeContainer.Instance.IsAchieved(challenges [i].asset))
				{
					ChallengeContainer.Instance.CompleteChallenge(challenges [i].asset);
				}
			
				completed.Add (challenges [i]);
				challenges.RemoveAt (i);
			} else {
				i++;
			}
		}

		// Clearing after the check means the next full pass starts summing from zero again.
		this.updateCounter.Clear ();
	}

	/// <summary>
	/// Same pass as Update with a fixed factor of 1.0 and no events, still recording completions in
	/// the container.
	/// </summary>
	public void DryRun ()
	{
		if (totalCounterPos != GameStatistics.Total.GetDataSize ()) {
			this.totalCounterPos = updateCounter.Add (GameStatistics.Total, totalCounterPos, 1.0f);
		}

		if (sessionCounterPos != GameStatistics.Session.GetDataSize ()) {
			this.sessionCounterPos = updateCounter.Add (GameStatistics.Session, sessionCounterPos, 1.0f);
		}

		int size = GameStatistics.Session.GetDataSize ();
		if (totalCounterPos != size
		    || sessionCounterPos != size)
			return;

		this.totalCounterPos = 0;
		this.sessionCounterPos = 0;	

		for (int i = 0; i < challenges.Count; ++i) {
			if (challenges [i].Check (updateCounter)) {
				
				if(!ChallengeContainer.Instance.IsAchieved(challenges [i].asset))
				{
					ChallengeContainer.Instance.CompleteChallenge(challenges [i].asset);
				}
				
				completed.Add (challenges [i]);
				// i-- undoes the loop's ++i so the element shifted into position i is still
				// checked.
				challenges.RemoveAt (i--);
			}
		}
		
		this.updateCounter.Clear ();
	}

	/// <summary>
	/// Rebuilds only the remaining list from the assets, in array order; the completed list is left
	/// untouched.
	/// </summary>
	public void Initialize (ChallengeAsset[] challengeAssets)
	{
		challenges.Clear ();

		for (int i = 0; i < challengeAssets.Length; ++i) {
			ChallengeAsset asset = challengeAssets [i];
			RegisterChallenge (asset.GetChallenge());
		}
	}

	/// <summary>
	/// Read-only view over the live list, so later updates show through it.
	/// </summary>
	public IList<Challenge> GetCompleted ()
	{
		return completed.AsReadOnly();
	}

	public IList<Challenge> GetRemaining ()
	{
		return challenges.AsReadOnly();
	}
}
