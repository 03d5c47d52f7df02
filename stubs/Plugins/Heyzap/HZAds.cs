// Stand-in for the Heyzap ads SDK (HZInterstitialAd, HZIncentivizedAd): no ad is ever available here.
// fetch tells the display listener "fetch_failed", show tells it "failed". Only a test may set
// AvailableForTest; then show plays at once ("show", for rewarded ads "incentivized_result_complete",
// then "hide"). The listener hears the states next frame.
public static class HZInterstitialAd
{
	public delegate void AdDisplayListener(string state, string tag);

	// Tests only: ads count as available.
	public static bool AvailableForTest;

	private static AdDisplayListener listener;

	public static void setDisplayListener(AdDisplayListener displayListener)
	{
		listener = displayListener;
	}

	public static void fetch(string tag)
	{
		Tell(AvailableForTest ? "available" : "fetch_failed", tag);
	}

	public static bool isAvailable(string tag)
	{
		return AvailableForTest;
	}

	public static void show(string tag)
	{
		if (AvailableForTest)
		{
			Tell("show", tag);
			Tell("hide", tag);
		}
		else
		{
			Tell("failed", tag);
		}
	}

	private static void Tell(string state, string tag)
	{
		PluginCallbacks.NextFrame(() =>
		{
			if (listener != null)
			{
				listener(state, tag);
			}
		});
	}
}

public static class HZIncentivizedAd
{
	// Tests only: rewarded ads count as available and are watched to the end.
	public static bool AvailableForTest;

	private static HZInterstitialAd.AdDisplayListener listener;

	public static void setDisplayListener(HZInterstitialAd.AdDisplayListener displayListener)
	{
		listener = displayListener;
	}

	public static void fetch(string tag)
	{
		Tell(AvailableForTest ? "available" : "fetch_failed", tag);
	}

	public static bool isAvailable(string tag)
	{
		return AvailableForTest;
	}

	public static void show(string tag)
	{
		if (AvailableForTest)
		{
			Tell("show", tag);
			Tell("incentivized_result_complete", tag);
			Tell("hide", tag);
		}
		else
		{
			Tell("failed", tag);
		}
	}

	private static void Tell(string state, string tag)
	{
		PluginCallbacks.NextFrame(() =>
		{
			if (listener != null)
			{
				listener(state, tag);
			}
		});
	}
}
