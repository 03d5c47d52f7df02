/*
 * Routes activation of this menu screen into the level selector after configuring it through
 * SetupCoop or SetupSolo. When the multiplayer flow setting is on, the choice waits for a yes/no
 * popup whose callback configures and activates the selector. Otherwise solo setup runs at once.
 * Calls with activate false do nothing.
 */
using System;
using System.Collections;
using UnityEngine;

public class SoloScreen : GuiScreen {
    public GuiScreen nextScreen;
    public LevelScreen levelselector;

    public override void SetActive(bool activate, bool animated, Hashtable data = null) {
        if (activate) {
            if(GlobalGameSettings.UseMultiplayerFlow) {
                var request = new GenericPopupContent(2);
                request.buttonsText[0] = MenuLocalized.Instance.Get(MenuLocalizedID.Yes).ToUpper();
                request.buttonsResponses[0] = 1;
                request.buttonsText[1] = MenuLocalized.Instance.Get(MenuLocalizedID.No).ToUpper();
                request.buttonsResponses[1] = 0;
                request.message = "WOULD YOU LIKE THIS SESSION TO BE OPEN FOR COOP PLAY?";
                // Any response other than 1, including the No button's 0, falls through to solo
                // setup, so the selector is activated on either answer.
                request.callback = (response) => {
                    if (response == 1) {
                        SetupCoop();
                        this.levelselector.SetActive(activate, animated, data);
                    }
                    else {
                        SetupSolo();
                        this.levelselector.SetActive(activate, animated, data);
                    }
                    return;
                };
                GenericPopup.Instance.EnqueuePopup(request);
            }
            else {
                SetupSolo();
                this.levelselector.SetActive(activate, animated, data);
            }
        }
    }

    /// <summary>
    /// Both setups leave isClient false and differ only in isMultiplayerScreen.
    /// </summary>
    private void SetupCoop() {
        this.levelselector.isClient = false;
        this.levelselector.isMultiplayerScreen = true;
    }
    private void SetupSolo() {
        this.levelselector.isClient = false;
        this.levelselector.isMultiplayerScreen = false;
    }
}
