using System;

public static class CCHeyzap {
	// Raised when a rewarded video ends: true when it was watched to the end.
	public static event Action<bool> onIncentivizedAd;

	/// <summary>
	/// Shows the rewarded video for the tag when Heyzap has one ready and returns true; otherwise fetches
	/// one for a later call and returns false (no onIncentivizedAd then).
	/// </summary>
	public static bool showIncentivizedAd(string tag) {
		HZIncentivizedAd.setDisplayListener(HandleIncentivizedState);
		if (!HZIncentivizedAd.isAvailable(tag)) {
			HZIncentivizedAd.fetch(tag);
			return false;
		}

		HZIncentivizedAd.show(tag);
		return true;
	}

	/// <summary>
	/// Same for an interstitial; the caller's own display listener hears when it hides.
	/// </summary>
	public static bool showInterstitial(string tag) {
		if (!HZInterstitialAd.isAvailable(tag)) {
			HZInterstitialAd.fetch(tag);
			return false;
		}

		HZInterstitialAd.show(tag);
		return true;
	}

	static void HandleIncentivizedState(string adState, string adTag) {
		if (onIncentivizedAd == null) {
			return;
		}

		if (adState == "incentivized_result_complete") {
			onIncentivizedAd(true);
		} else if (adState == "incentivized_result_incomplete" || adState == "failed") {
			onIncentivizedAd(false);
		}
	}
}
