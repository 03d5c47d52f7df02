/*
 * When activated while GlobalGameSettings.UseMultiplayerFlow is set, it selects preferedLevel,
 * turns on multiplayer, activates nextScreen and goes back. Any other call, deactivation included,
 * does nothing, since the base SetActive is never called.
 */
using System.Collections;
using UnityEngine;

public class CoopScreen : GuiScreen {
    public EquipOptionAsset preferedLevel;
    public GuiScreen nextScreen;
    public LevelScreen levelselector;

	public override void SetActive(bool activate, bool animated, Hashtable data = null) {
		if (activate && GlobalGameSettings.UseMultiplayerFlow) {
			ConnectionController.SetLevelToLoad(preferedLevel);
			ConnectionController.UseMultiplayer(true, false);
			nextScreen.SetActive(activate, animated, null);
			GoBack();
		}
	}
}
