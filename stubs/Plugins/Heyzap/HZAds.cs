// Stand-in for the Heyzap ads SDK (HZInterstitialAd, HZIncentivizedAd): no ad is ever available here.
// fetch tells the display listener "fetch_failed", show tells it "failed". Only a test may set
// AvailableForTest; then show plays at once ("show", for rewarded ads "incentivized_result_complete",
// then "hide"). The listener hears the states next frame.
public static class HZInterstitialAd
{
	public delegate void AdDisplayListener(string state, string tag);

	// Tests only: ads count as available.
	public static bool AvailableForTest;

	private static readonly HZAdKind kind = new HZAdKind();

	public static void setDisplayListener(AdDisplayListener displayListener)
	{
		kind.listener = displayListener;
	}

	public static void fetch(string tag)
	{
		kind.Fetch(AvailableForTest, tag);
	}

	public static bool isAvailable(string tag)
	{
		return AvailableForTest;
	}

	public static void show(string tag)
	{
		kind.Show(AvailableForTest, tag);
	}
}

public static class HZIncentivizedAd
{
	// Tests only: rewarded ads count as available and are watched to the end.
	public static bool AvailableForTest;

	private static readonly HZAdKind kind = new HZAdKind { result = "incentivized_result_complete" };

	public static void setDisplayListener(HZInterstitialAd.AdDisplayListener displayListener)
	{
		kind.listener = displayListener;
	}

	public static void fetch(string tag)
	{
		kind.Fetch(AvailableForTest, tag);
	}

	public static bool isAvailable(string tag)
	{
		return AvailableForTest;
	}

	public static void show(string tag)
	{
		kind.Show(AvailableForTest, tag);
	}
}

// One kind of ad: its display listener, and the states it is told.
internal class HZAdKind
{
	public HZInterstitialAd.AdDisplayListener listener;
	// The state between "show" and "hide" (a rewarded ad's result), or none.
	public string result;

	public void Fetch(bool available, string tag)
	{
		Tell(available ? "available" : "fetch_failed", tag);
	}

	public void Show(bool available, string tag)
	{
		if (!available)
		{
			Tell("failed", tag);
			return;
		}
		Tell("show", tag);
		if (result != null)
		{
			Tell(result, tag);
		}
		Tell("hide", tag);
	}

	private void Tell(string state, string tag)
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
