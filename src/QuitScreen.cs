/*
 * Turns the screen into a quit confirmation. Just before it appears, it queues a popup with No and
 * Yes buttons. Yes, response 1, closes the application, and any other response leaves through the
 * base GoBack.
 */
using System;
using UnityEngine;


/// <summary>
/// Parent: none
/// </summary>
public class QuitScreen : GuiScreen {
    public QuitScreen() {
    }

    #region GUIScreen
    protected override void ScreenWillAppear() {
        base.ScreenWillAppear();

        var popup = new GenericPopupContent(2);
        popup.buttonsText[0] = MenuLocalized.Instance.Get(MenuLocalizedID.No).ToUpper();
        popup.buttonsResponses[0] = 0;
        popup.buttonsText[1] = MenuLocalized.Instance.Get(MenuLocalizedID.Yes).ToUpper();
        popup.buttonsResponses[1] = 1;
        
        popup.caption = MenuLocalized.Instance.Get(MenuLocalizedID.Quit).ToUpper();
        popup.message = MenuLocalized.Instance.Get(MenuLocalizedID.ConfirmPurchase).ToUpper();
        popup.callback = delegate(int callbackResponse) {
            if (callbackResponse == 1) {
                Application.Quit();
            } else {
                base.GoBack();
            }
        };

        GenericPopup.Instance.EnqueuePopup(popup);
    }

    /// <summary>
    /// Normal back navigation does nothing on this screen. It can only be left through the popup's
    /// callback.
    /// </summary>
    protected override bool GoBack() {
        return false;
    }
    #endregion
}
