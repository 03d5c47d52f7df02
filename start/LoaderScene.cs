// The scenes "Loader" (the first scene, and the one every scene change goes through) and
// "ExternalScene" (where the game leaves for a rating page and comes back).
using System;
using UnityEngine;

public static class LoaderScene
{
	// The Loader on a camera with the UIManager that draws the loading screen.
	public static Loader Build()
	{
		Scenery.Localization();
		GameObject go = Scenery.Make("Loader", null, typeof(Camera), typeof(UIManager), typeof(Loader));
		UIManager manager = go.GetComponent<UIManager>();
		Loader loader = go.GetComponent<Loader>();
		loader.manager = manager;
		loader.tooltips = (TipsLocalizedID[])Enum.GetValues(typeof(TipsLocalizedID));
		Scenery.Fill(loader);
		manager.Sheets = new UISheet[] { Scenery.Sheet(false) };
		Scenery.Fill(manager);
		go.SetActive(true);
		return loader;
	}

	public static void BuildExternal()
	{
		Scenery.Localization();
		Scenery.Make("ExternalScene", null, typeof(ExternalScene)).SetActive(true);
	}
}
