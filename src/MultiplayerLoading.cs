/// <summary>
/// Shows a loading screen while the multiplayer connection is made, and returns the player to the
/// previous screen on failure, cancel or missing internet. Each frame, Update reads the status from
/// ConnectionController into currentStatus, and DrawStatus uses it to choose which progress text to
/// draw. HandleInput reads the same field to decide whether a click may cancel. A failed status
/// must persist past a short delay before a popup appears, and dismissing that popup goes back.
/// Text alpha is driven by the in and out animation through the shared textColor field and restored
/// to fully opaque once the screen is active.
/// </summary>
public class MultiplayerLoading : GuiScreen {
    /// <summary>
    /// Seconds the status must stay Failed before the failure popup is queued.
    /// </summary>
    private const float FailWait = 0.5f;
    private MatchmakingStatus currentStatus;
    /// <summary>
    /// Accumulates frame time only while the status is Failed, and is reset each time the screen
    /// appears.
    /// </summary>
    private float currentTimer;
    private UnityEngine.Color32 textColor = UIColor.Text;
    public MultiplayerLoading() {
    }
    protected override void InitializeScreen() {
        base.InitializeScreen();
    }
    protected override void ScreenWillAppear() {
        base.ScreenWillAppear();
        // Clears state left from an earlier visit, so a stale Failed status or timer cannot
        // trigger the popup at once.
        currentTimer = 0f;
        currentStatus = MatchmakingStatus.Nothing;
        // With no network at all, the screen queues an explanation popup and leaves immediately
        // instead of waiting for a timeout.
        if (UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable) {
            GenericPopupContent popupContent = new GenericPopupContent(1);
            popupContent.caption = MenuLocalized.Instance.Get(MenuLocalizedID.InternetRequiredCaption).ToUpper();
            popupContent.message = MenuLocalized.Instance.Get(MenuLocalizedID.InternetRequiredMessage).ToUpper();
            popupContent.buttonsText[0] = MenuLocalized.Instance.Get(MenuLocalizedID.Ok).ToUpper();
            popupContent.buttonsResponses[0] = 1;
            GenericPopup.Instance.EnqueuePopup(popupContent);
            GoBack();
        }
    }
    protected override bool GoBack() {
        // Cleanup runs only when the base screen accepts the back navigation. An open connection
        // is disconnected, otherwise multiplayer mode is switched off.
        if (base.GoBack()) {
            if (ConnectionController.IsConnected) {
                ConnectionController.Disconnect();
            } else {
                ConnectionController.UseMultiplayer(false, false);
            }
            return true;
        }
        return false;
    }
    protected override void Update() {
        base.Update();
        currentStatus = ConnectionController.GetStatus();
        if (currentStatus == MatchmakingStatus.Failed) {
            currentTimer += UnityEngine.Time.deltaTime;
            // The IsShown check keeps a new popup from being queued every frame while another
            // popup is visible.
            if (currentTimer > FailWait && !GenericPopup.Instance.IsShown()) {
                GenericPopupContent popupContent = new GenericPopupContent(1);
                popupContent.caption = MenuLocalized.Instance.Get(MenuLocalizedID.ConnectionFailed_Caption).ToUpper();
                popupContent.message = MenuLocalized.Instance.Get(MenuLocalizedID.ConnectionFailed_Message).ToUpper();
                popupContent.buttonsText[0] = MenuLocalized.Instance.Get(MenuLocalizedID.Ok).ToUpper();
                popupContent.buttonsResponses[0] = 1;
                // The popup has one button, and its callback ignores the response value and leaves
                // the screen.
                popupContent.callback = new DialogCallback((int callbackResponse) => {
                    GoBack();
                } );
                GenericPopup.Instance.EnqueuePopup(popupContent);
                ConnectionController.Disconnect();
            }
        }
        // Forces full opacity once the screen is active, in case the in-animation ended with alpha
        // below 255.
        if (CurrentGUIState == GUIState.Active && textColor.a != 255) {
            UpdateGUIAlpha(1f);
        }
        DrawStatus();
    }
    private void DrawStatus() {
        switch (currentStatus) {
        case MatchmakingStatus.SearchingServer:
            // The host countdown counts down from 2. For example, a request timer of 0.4 gives
            // (int)1.6, which shows as 1.
            string searchingText = string.Concat(new object[]{"Finding Server: ", ((int)ConnectionController.GetConnectionTimer()).ToString(), "/", (int)ConnectionController.ConnectionTimeOut, "\nSearching Hosts: ", ((int)(2f - ConnectionController.GetRequestHostsTimer())).ToString()});
            DrawTextCentered(UnityEngine.Vector3.zero, searchingText.ToUpper(), UIManager.Width, UIManager.Height);
            DrawSearchInfo();
            break;
        case MatchmakingStatus.ConnectingServer:
            string connectingText = "Finding Server: " + ((int)ConnectionController.GetConnectionTimer()).ToString() + "/" + (int)ConnectionController.ConnectionTimeOut + "\nConnecting";
            DrawTextCentered(UnityEngine.Vector3.zero, connectingText.ToUpper(), UIManager.Width, UIManager.Height);
            DrawServerInfo();
            break;
        case MatchmakingStatus.SetupServer:
            // The attempt count is shown 1-based for the attempt in progress, so 0 completed
            // attempts reads 1/3. The Failed case shows the raw count.
            string setupText = "Creating Server:\nAttempts: " + (ConnectionController.GetConnectionAttempts() + 1) + "/" + 3 + "\nSetup";
            DrawTextCentered(UnityEngine.Vector3.zero, setupText.ToUpper(), UIManager.Width, UIManager.Height);
            break;
        case MatchmakingStatus.Failed:
            string failedText = "Creating Server:\nAttempts: " + ConnectionController.GetConnectionAttempts() + "/" + 3 + "\nFailed";
            DrawTextCentered(UnityEngine.Vector3.zero, failedText.ToUpper(), UIManager.Width, UIManager.Height);
            break;
        case MatchmakingStatus.WaitingForResponse:
            break;
        }
    }
    private void DrawSearchInfo() {
        int offset = 0;
        // Offset grows before each call, so the rows sit one line spacing apart. With a height of
        // 600 and a line spacing of 20, they land at y 580, 560, 540 and so on.
        DrawStatusRow("Servers\t\t\t: " + ConnectionController.GetServerCount(), offset = offset + activeFont.LineSpacing);
        DrawStatusRow("Available\t\t: " + ConnectionController.GetValidServers(), offset = offset + activeFont.LineSpacing);
        DrawStatusRow("Full\t\t\t\t: " + ConnectionController.GetFullServers(), offset = offset + activeFont.LineSpacing);
        DrawStatusRow("Wrong Map\t\t: " + ConnectionController.GetWrongMapServers(), offset = offset + activeFont.LineSpacing);
        DrawStatusRow("Wrong Level\t\t: " + ConnectionController.GetWrongLevelServers(), offset = offset + activeFont.LineSpacing);
        DrawStatusRow("Wrong Version\t: " + ConnectionController.GetWrongVersion(), offset = offset + activeFont.LineSpacing);
    }
    private void DrawServerInfo() {
        int offset = 0;
        UnityEngine.HostData hostData = ConnectionController.GetConnectHostData();
        if (hostData != null) {
            DrawStatusRow("Timer Spent\t: " + ConnectionController.GetConnectionTimer(), offset = offset + activeFont.LineSpacing);
            DrawStatusRow(string.Concat(new object[]{"Players\t\t\t: ", hostData.connectedPlayers, " / ", hostData.playerLimit}), offset = offset + activeFont.LineSpacing);
            // Leaves a blank line between the host rows and the average level row.
            offset += activeFont.LineSpacing;
        }
        ServerInfo serverInfo = ConnectionController.GetConnectServerInfo();
        if (serverInfo != null) {
            DrawStatusRow("Average Level\t: " + serverInfo.AverageLevel, offset = offset + activeFont.LineSpacing);
        }
    }
    private void DrawStatusRow(string message, int offset) {
        DrawText(new UnityEngine.Vector3(0f, (float)(UIManager.Height - offset)), message.ToUpper(), textColor);
    }
    protected override bool HandleInput() {
        // Clicks are ignored during setup and connection, so the player cannot cancel halfway
        // through.
        if (currentStatus == MatchmakingStatus.SetupServer || currentStatus == MatchmakingStatus.ConnectingServer) {
            return false;
        }
        if (!base.HandleInput()) {
            return false;
        }
        // Any click that gets past the base checks cancels matchmaking and goes back.
        if (GUINavigator.GotClick()) {
            GoBack();
        }
        return true;
    }
    protected override void UpdateAnimation() {
        base.UpdateAnimation();
        float animationValue = AnimationValue;
        if (CurrentGUIState == GUIState.AnimateIn) {
            // Lerp clamps its input to the range 0 to 1, so alpha stays 0 for the first half of
            // the animation value and then rises. For example, 0.75 gives 0.5.
            float alphaIn = UnityEngine.Mathf.Lerp(0f, 1f, animationValue * 2f - 1f);
            UpdateGUIAlpha(alphaIn);
        } else if (CurrentGUIState == GUIState.AnimateOut) {
            float alphaOut = UnityEngine.Mathf.Lerp(0f, 1f, animationValue * 2f - 1f);
            UpdateGUIAlpha(alphaOut);
        }
    }
    private void UpdateGUIAlpha(float alphaValue) {
        // The cast truncates, so an alpha of 0.5 becomes 127.
        textColor.a = (byte)(255f * alphaValue);
    }
}
