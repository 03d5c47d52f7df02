/*
 * Runs the in-game pause menu: a Controls page (options) and a Graphics page (gameplay), plus
 * yes/no Revive and Quit dialogs shown through GenericPopup. Pause or PromptRevive set paused;
 * while it is set, Update draws the active page each frame and handles keyboard or gamepad
 * navigation, drawing a red marker around the selected button. Game time is paused only when there
 * is no network connection. Menu buttons come back through Callback, which saves settings and then
 * resumes, switches page or asks to quit.
 */
using UnityEngine;
using System.Collections.Generic;

public class IngameMenu : MonoBehaviour
{
    public enum IngameMenuPage
    {
        None,
        Controls,
        Graphics
    }
    public enum IngameDialogs
    {
        Revive,
        Quit
    }

    public UIFont font;
    public UITexture WhiteTexture;
    public UITexture IndicatorTexture;
    public OptionsMenu2 options;
    public GameplayMenu gameplay;
    [HideInInspector]
    public Dead.Player Player;

    /// <summary>
    /// Text color passed to both page menus in Awake.
    /// </summary>
    private Color32 TextColor = UIColor.DarkGray;
    private bool paused;
    /// <summary>
    /// Stays set between pauses, so reopening the menu shows the last page used; PromptRevive sets
    /// it to None so no page is drawn behind the popup.
    /// </summary>
    private IngameMenuPage activePage = IngameMenuPage.None;
    private IngameDialogs activeDialog;

    public bool IsVisible { get { return paused; } }

    void Awake()
    {
        options.Initialize(font, TextColor, new OptionsMenu2.Callback(Callback));
        options.hasChanged = new OptionsMenu2.BoolTest(HasChanged);

        gameplay.Initialize(font, TextColor, new GameplayMenu.Callback(Callback));
        // HasChanged always returns true, and it is used as the change test for both pages.
        gameplay.hasChanged = new OptionsMenu2.BoolTest(HasChanged);

        // Moves the rectangle's origin to its former centre and gives it zero size.
        WhiteTexture.Rectangle.x += WhiteTexture.Rectangle.width / 2;
        WhiteTexture.Rectangle.y += WhiteTexture.Rectangle.height / 2;
        WhiteTexture.Rectangle.width = 0f;
        WhiteTexture.Rectangle.height = 0f;
	}

    public void Pause()
    {
        // The Controls page is the default only the first time, or after a revive prompt has set
        // None.
        if(activePage == IngameMenuPage.None)
        {
            activePage = IngameMenuPage.Controls;
        }

        // Called before the page is shown; with a page set, it reads that page's button
        // rectangles.
        SetActiveElement(0, 0);
        paused = true;
        Player.ResetVirtualInput();

		if( !ConnectionController.IsConnected ) {
			GameTime.SetPaused(true,true);
		}

        switch(activePage)
        {
            case IngameMenuPage.Controls:
            {
                options.Show();
            } break;
            case IngameMenuPage.Graphics:
            {
                gameplay.Show();
            } break;
        }
    }

    /// <summary>
    /// Resumes game time here only when offline, matching the condition under which Pause and
    /// PromptRevive stopped it.
    /// </summary>
    public void ClearPromopts()
    {
        paused = false;
        if(GenericPopup.Instance != null)
            GenericPopup.Instance.ClearQueue();

        if(ItemSale.Instance != null)
            ItemSale.Instance.ClearQueue();

        if(ConnectionController.IsConnected == false)
        {
            GameTime.SetPaused(false, true);
        }
    }

    public void PromptRevive()
    {
        SetActiveElement(0, 0);
        paused = true;
        if( !ConnectionController.IsConnected ) {
			GameTime.SetPaused(true,true);
		}
        activePage = IngameMenuPage.None;

        DisplayDialog(IngameDialogs.Revive);
    }


    private void DisplayDialog(IngameDialogs dialogType)
    {
        activeDialog = dialogType;

        // Button 0 is No and button 1 is Yes.
        GenericPopupContent content = new GenericPopupContent(2);
        content.buttonsText[0] = MenuLocalized.Instance.Get(MenuLocalizedID.No).ToUpper();
        content.buttonsResponses[0] = (int)DialogResponse.No;
        content.buttonsText[1] = MenuLocalized.Instance.Get(MenuLocalizedID.Yes).ToUpper();
        content.buttonsResponses[1] = (int)DialogResponse.Yes;
        // Reads the activeDialog field when the button is pressed, not the dialogType argument, so
        // the dialog opened most recently decides what the response does.
        content.callback = delegate(int callbackResponse)
        {
            if(activeDialog == IngameDialogs.Quit)
            {
                if(callbackResponse == (int)DialogResponse.Yes)
                {
                    ConfirmExit();
                }
            }
            else if(activeDialog == IngameDialogs.Revive)
            {
                EndReviveDialog(callbackResponse);
            }
        };

        if(dialogType == IngameDialogs.Quit)
        {
            content.caption = MenuLocalized.Instance.Get(MenuLocalizedID.Exit).ToUpper();
            content.message = MenuLocalized.Instance.Get(MenuLocalizedID.ConfirmPurchase).ToUpper();
        }
        else if(dialogType == IngameDialogs.Revive)
        {
            content.caption = MenuLocalized.Instance.Get(MenuLocalizedID.Revive).ToUpper();
            content.message = MenuLocalized.Instance.Get(MenuLocalizedID.ConsumeRevive).ToUpper();
        }

        GenericPopup.Instance.EnqueuePopup(content);
    }


    /// <summary>
    /// Every choice first applies any language change and saves settings; only then does it resume,
    /// open the quit dialog, or switch page.
    /// </summary>
    private void Callback(OptionsMenuButton choice)
    {
        if(options.LanguagesDiffer())
        {
            UIManager.Instance().ChangeLanguage(UserGameSettings.language);
        }
        
        UserGameSettings.SaveSettings();
        if(choice == OptionsMenuButton.Exit || choice == OptionsMenuButton.Save)
        {
            ResumeGame();
        }
        else if(choice == OptionsMenuButton.Default)
        {
            DisplayDialog(IngameDialogs.Quit);
        }
        else if(choice == OptionsMenuButton.Switch)
        {
            // Switch only alternates between the two pages; with no page active it does nothing.
            if(activePage == IngameMenuPage.Graphics)
            {
                activePage = IngameMenuPage.Controls;
                options.Show();
            }
            else if(activePage == IngameMenuPage.Controls)
            {
                activePage = IngameMenuPage.Graphics;
                gameplay.Show();
            }
        }
    }

    private bool HasChanged()
    {
        return true;
    }

    void Update()
    {
        if(paused == false)
        {
            return;
        }

        // Navigation input is read only while no popup is open, and the pages' own input is turned
        // off for the same reason.
        if(GenericPopup.Instance.IsShown() == false)
        {
            TryActivateMarker();
        }

        switch(activePage)
        {
            case IngameMenuPage.Controls:
            {
                options.SetInputActive(GenericPopup.Instance.IsShown() == false);
                options.Draw();
            } break;
            case IngameMenuPage.Graphics:
            {
                gameplay.SetInputActive(GenericPopup.Instance.IsShown() == false);
                gameplay.Draw();
                gameplay.DrawQualityText();
            } break;
        }

        if(shouldDrawBounds == true && GenericPopup.Instance.IsShown() == false)
        {
            DrawBounds(activeBounds, UIColor.Red);
        }
    }

    /// <summary>
    /// Any response clears paused; only Yes revives and only No ends the game.
    /// </summary>
    private void EndReviveDialog(int response)
    {
        paused = false;
        if(response == (int)DialogResponse.Yes)
        {
            Player.Revive(false);
        }
        else if(response == (int)DialogResponse.No)
        {
            Player.DeterminEnding();
        }
    }

    private void ResumeGame()
    {
        paused = false;
        Player.SetOptions(UserGameSettings.activeController, UserGameSettings.activeAudioVolume, UserGameSettings.activeMusicVolume);
        Player.StartGame(false);
    }

    /// <summary>
    /// Exit runs in order: close the connection, clear the session backup, save progress, unpause
    /// time, log analytics with the session values, abort the mission, then load the main menu.
    /// </summary>
    private void ConfirmExit()
    {
        if(ConnectionController.IsConnected)
            ConnectionController.EndConnection();

        paused = false;
        GameSessionBackup.Clear();
        PlayerProgress.SaveSettings(true, PlayerProgress.ProgressArea.All);
        GameTime.SetPaused(false, true);

        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("Level", GameStatistics.Level().ToString());
        param.Add("Score", GameStatistics.Session.Score().ToString());
        param.Add("On wave", WaveManager.Wave.ToString());
        param.Add("Revives", GameStatistics.Session.Revives().ToString());
        param.Add("Session time", GameStatistics.Session.Time().ToString());
        FlurryApi.LogEventWithParams("Quit Game Session Early Exit", param);

        MissionsContainer.AbortMission();

        Loader.LoadMainMenu();
    }

    private void TryActivateMarker()
    {
        // Once the marker is on, all navigation goes through HandleKeyInput; before that, cancel
        // still exits, and the first keyboard or PS3 input turns the marker on at the first
        // element.
        if(shouldDrawBounds == true)
        {
            HandleKeyInput();
            return;
        }

        if(GUINavigator.IsCancelDown() == true)
        {
            Callback(OptionsMenuButton.Exit);
        }

        if(GUINavigator.IsKeyboardActive() == true || GUINavigator.IsPS3Active() == true)
        {
            ShouldDrawBounds(true);
            SetActiveElement(0, 0);
        }
    }

    /// <summary>
    /// Vertical input takes priority; a positive axis moves up (index - 1). Horizontal, confirm and
    /// cancel are read only in frames with no vertical input. Confirm sends vertical + horizontal
    /// as the button index, which for ordinary rows is the row itself because horizontal is 0
    /// there.
    /// </summary>
    protected void HandleKeyInput()
    {
        float verticalAxis = GUINavigator.GetVertical();
        if(verticalAxis != 0)
        {
            if(verticalAxis > 0)
            {
                SetActiveElement(activeVertElement - 1, 0);
            }
            else
            {
                SetActiveElement(activeVertElement + 1, 0);
            }
        }
        else
        {
            float horizontalAxis = GUINavigator.GetHorizontal();
            if(horizontalAxis != 0)
            {
                if(horizontalAxis > 0)
                {
                    SetActiveElement(activeVertElement, activeHorzElement + 1);
                }
                else
                {
                    SetActiveElement(activeVertElement, activeHorzElement - 1);
                }
            }

            if(GUINavigator.IsConfirmDown())
            {
                switch(activePage)
                {
                    case IngameMenuPage.Controls:
                    {
                        options.SendInput(activeVertElement + activeHorzElement, 0);
                    } break;
                    case IngameMenuPage.Graphics:
                    {
                        gameplay.SendInput(activeVertElement + activeHorzElement, 0);
                    } break;
                }
            }
            else if(GUINavigator.IsCancelDown())
            {
                Callback(OptionsMenuButton.Exit);
            }
        }
        
    }

    /// <summary>
    /// Treats all rectangles except the last three as rows, and treats the last three as one bottom
    /// row of three buttons. Vertical wraps within 0..Length-3: with 8 rects, moving up from 0
    /// gives -1, which becomes 6 and selects the bottom row, and moving down from the bottom row
    /// (5) gives 6, which wraps to 0.
    /// </summary>
    private void SetActiveElement(int vertical, int horizontal)
    {
        if(activePage == IngameMenuPage.None)
        {
            activeVertElement = vertical;
            activeHorzElement = horizontal;
            
            return;
        }

        Rect[] rects = null;
        switch(activePage)
        {
            case IngameMenuPage.Controls:
            {
                rects = options.GetButtonPositions();
            } break;
            case IngameMenuPage.Graphics:
            {
                rects = gameplay.GetButtonPositions();
            } break;
        }
        // Both Length-3 and Length-2 fall through to the bottom-row branch below.
        if(vertical < 0 || vertical >= (rects.Length - 2))
        {
            if(vertical < 0)
            {
                vertical = rects.Length - 2;
            }
            else
            {
                vertical = 0;
            }
        }

        if(vertical < (rects.Length - 3))
        {
            activeVertElement = vertical;
            activeHorzElement = 0;

            switch(activePage)
            {
                case IngameMenuPage.Controls:
                {
                    options.FocusOnButton(activeVertElement);
                } break;
            }

            // On ordinary rows the highlight stays on the row, and a left or right step is passed
            // to the page as an adjustment of that row.
            if(horizontal != 0)
            {
                switch(activePage)
                {
                    case IngameMenuPage.Controls:
                    {
                        options.SendInput(activeVertElement, horizontal);
                    } break;
                    case IngameMenuPage.Graphics:
                    {
                        gameplay.SendInput(activeVertElement, horizontal);
                    } break;
                }
            }

            Rect bounds = rects[activeVertElement];
            SetActiveBounds(bounds);
        }
        else
        {
            activeVertElement = rects.Length - 3;
            // On the bottom row, horizontal picks one of the three buttons and stops at the ends
            // instead of wrapping.
            activeHorzElement = Mathf.Clamp(horizontal, 0, 2);

            int index = activeVertElement + activeHorzElement;
            switch(activePage)
            {
                case IngameMenuPage.Controls:
                {
                    options.FocusOnButton(index);
                } break;
            }

            Rect bounds = rects[index];
            SetActiveBounds(bounds);
        }
    }

    private int activeVertElement = 0;
    private int activeHorzElement = 0;
    private Rect activeBounds;
    private bool shouldDrawBounds = false;
    protected void ShouldDrawBounds(bool drawBounds)
    {
        shouldDrawBounds = drawBounds;
    }

    protected void SetActiveBounds(Rect bounds)
    {
        activeBounds = bounds;
    }

    /// <summary>
    /// Draws an indicator bar on each side of the target, each extended by half a unit below and to
    /// the left. With a height of 40 and UnitSize 20, each bar is 50 high and about 22.2 wide; the
    /// left bar's negative width draws the texture mirrored.
    /// </summary>
    protected void DrawBounds(Rect target, Color32 drawColor)
    {
        float halfUnit = (UIManager.UnitSize) / 2;
        float barRight = target.xMax;
        float barLeft = target.xMin - halfUnit;
        float barBottom = target.yMin - halfUnit;
        float barTop = target.yMax;
        float barHeight = barTop - barBottom;
        float barWidth = barHeight / 2.25f;
        
        DrawTexture(IndicatorTexture, new Rect(barLeft + barWidth / 2, barBottom + barWidth / barHeight * 6, -barWidth, barHeight), drawColor);
        DrawTexture(IndicatorTexture, new Rect(barRight - barWidth / 2, barBottom + barWidth / barHeight * 6,  barWidth, barHeight), drawColor);
    }

    public void DrawTexture(UITexture texture, Rect bounds, Color32 color)
    {
        UIManager man = UIManager.Instance();
        // The quad spans from the bounds' minimum corner along width and height; a negative width
        // makes it extend to the left.
        man.DrawQuad(texture.Atlas, new Vector3(bounds.xMin, bounds.yMin), new Vector3(bounds.width, 0f, 0f), new Vector3(0f, bounds.height, 0f), texture.Rectangle, color);
    }
}
