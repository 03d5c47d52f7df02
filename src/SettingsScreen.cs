/*
 * Runs a settings screen that hosts three option menus, shows one at a time and routes button or
 * controller input to it. Activating the screen snapshots the current user settings into private
 * fields. Each menu reports button presses through Callback: Save persists and takes a new
 * snapshot, while Exit and Switch write the snapshot back so unsaved edits are dropped. After
 * every choice, ApplyChanges pushes the snapshot's volumes to the audio system, and
 * UpdateAnimation fades all menus in step with the screen transition.
 */
using UnityEngine;
using System.Collections;
using Dead;

public class SettingsScreen : GuiScreen {
    public OptionsMenu2 options;
    public GameplayMenu gameplay;
    public ControllerMenu controls;

    /// <summary>
    /// Reads menus by selectedMenu, so it only works after InitializeScreen has filled the menus
    /// array.
    /// </summary>
    public IOptionsMenu currentMenu { get { return menus[selectedMenu]; } }
    /// <summary>
    /// The order set in InitializeScreen (options, gameplay, controls) is the order SwitchMenu
    /// cycles through.
    /// </summary>
    public IOptionsMenu[] menus;
    public int selectedMenu = 0;

    public AudioClip sndExitScreen;
    public AudioSource music;

    // COPY vars
    private ControlType controller;
    /// <summary>
    /// Snapshot taken by CopyUserGameSettings: RevertUserGameSettings restores from it, and
    /// ValuesDiffer and ApplyChanges read it.
    /// </summary>
    private float sensitivity, sensitivity_y, musicVolume, sfxVolume;
    private bool invertY, leftHand, doubleTapItems, reloadButton, smoothInput, vibration, show_intro, show_story, recordGameplay, autoHost;
    private int quality_settings;
    /// <summary>
    /// Starts true because menu 0 is options, and SwitchMenu keeps it true exactly when the options
    /// menu is current. It picks which group of settings a revert restores.
    /// </summary>
    bool isControlScreen = true;
    string currentLanguage;
    /// <summary>
    /// The vertical index selects a row of button positions. The horizontal index is only non-zero
    /// on the bottom row, where it is added to the row index.
    /// </summary>
    int activeHorzElement, activeVertElement;
    /// <summary>
    /// Set on Save when the options menu reports a language change, and consumed on Exit.
    /// </summary>
    bool languagesDiffered;
    private Color32 TextColor = UIColor.DarkGray;

    protected override void InitializeScreen() {
        base.InitializeScreen();

        options.Initialize(Font, TextColor, new OptionsMenu2.Callback(Callback));
        // Only options and gameplay get the change check; the controller menu is not given one.
        options.hasChanged = ValuesDiffer;

        gameplay.Initialize(Font, TextColor, new GameplayMenu.Callback(Callback));
        gameplay.hasChanged = ValuesDiffer;

        controls.Initialize(Font, TextColor, new ControllerMenu.Callback(Callback));

        selectedMenu = 0;
        menus = new IOptionsMenu[]{ options, gameplay, controls };
    }


    protected override void ScreenWillAppear() {
        base.ScreenWillAppear();
        // With hint navigation active, the first row gets focus and its bounds are drawn straight
        // away.
        if (GUINavigator.UsingHint) {
            ShouldDrawBounds(true);
            SetActiveElement(0, 0);
        }
        
    }

    public override void SetActive(bool activate, bool animated, Hashtable data = null)
    {
        base.SetActive(activate, animated, data);
        if(activate) {
            // The snapshot must be taken before the menu shows, so any later revert or comparison
            // works against the values from when the screen opened.
            CopyUserGameSettings();
            currentMenu.Show();
        }
    }

    protected override void Update()
    {
        // Once the transition has ended, this forces any alpha left partly faded back to fully
        // opaque.
        if (CurrentGUIState == GUIState.Active && gameplay.TextColor.a != 255)
        {
            UpdateGUIAlpha(1);
        }
        currentMenu.Draw();

        base.Update();
    }

    protected override bool HandleInput() {
        if (!base.HandleInput()) return false;

        // Vertical input takes priority: when it is non-zero, horizontal, confirm and cancel are
        // all ignored for that frame.
        float vertical = GUINavigator.GetVertical();
        if (vertical != 0) {
            if (vertical > 0) {
                SetActiveElement(activeVertElement - 1, 0);
            } else {
                SetActiveElement(activeVertElement + 1, 0);
            }
        } else {
            float horizontal = GUINavigator.GetHorizontal();
            if (horizontal != 0) {
                if (horizontal > 0) {
                    SetActiveElement(activeVertElement, activeHorzElement + 1);
                } else {
                    SetActiveElement(activeVertElement, activeHorzElement - 1);
                }
            }

            if (GUINavigator.IsConfirmDown()) {
                // On a normal row the horizontal index is 0, so the row index alone is sent. On
                // the bottom row the sum picks one of the three buttons.
                currentMenu.SendInput(activeVertElement + activeHorzElement, 0);
            } else if (GUINavigator.IsCancelDown()) {
                // Cancel acts like the Exit button, so unsaved edits are reverted.
                Callback(OptionsMenuButton.Exit);
            }
        }

        return true;
    }

    // Wraps vertical lines while clamping horizontal lines
    private void SetActiveElement(int vertical, int horizontal) {
        // The last three positions form the bottom row of buttons. Every earlier position is its
        // own vertical row. For example, with 8 positions, rows 0 to 4 are lines and index 5
        // stands for the bottom row, which covers indices 5, 6 and 7.
        Rect[] positions = currentMenu.GetButtonPositions();
        if (vertical < 0) {
            // Going up from row 0 wraps to Length-2, which lands in the bottom-row branch. For
            // example, with 8 positions, -1 becomes 6, then activeVertElement becomes 5.
            vertical = positions.Length - 2;
        } else if (vertical >= positions.Length - 2) {
                // Going down past the bottom row wraps back to 0. For example, with 8 positions, 6
                // becomes 0.
                vertical = 0;
        }

        if (vertical < positions.Length - 3) {
            activeVertElement = vertical;
            activeHorzElement = 0;

            currentMenu.FocusOnButton(activeVertElement);
            if (horizontal != 0) {
                // On a line, horizontal input is passed to the menu with a direction, while the
                // horizontal index stays 0.
                currentMenu.SendInput(activeVertElement, horizontal);
            }
            SetActiveBounds(positions[activeVertElement]);
        } else {
            activeVertElement = positions.Length - 3;
            // Clamped so that moving left or right stops at the first or third bottom button and
            // does not wrap.
            activeHorzElement = Mathf.Clamp(horizontal, 0, 2);
            int total = activeVertElement + activeHorzElement;

            currentMenu.FocusOnButton(total);
            SetActiveBounds(positions[total]);
        }
    }

    protected override bool GoBack()
    {
        // Suppresses the base back behaviour; leaving the screen goes through the Exit case, which
        // reverts settings before calling base.GoBack.
        return false;
    }

    void Callback(OptionsMenuButton choice)
    {
        switch (choice)
        {
            case OptionsMenuButton.Exit:
                RevertUserGameSettings(isControlScreen);
                PlaySound(sndExitScreen);
                base.GoBack();

                if(languagesDiffered)
                {
                    languagesDiffered = false;
                    // Re-applies the snapshot language. After a Save, this is the saved language,
                    // because the snapshot was taken again.
                    UIManager.Instance().ChangeLanguage(currentLanguage);
                }
                break;

            case OptionsMenuButton.Save:
                if(LanguagesDiffer())
                {
                    languagesDiffered = true;
                }
                UserGameSettings.SaveSettings();
                // A new snapshot is taken so that later reverts restore the saved values and not
                // the ones from when the screen opened.
                CopyUserGameSettings();
                break;

            case OptionsMenuButton.Switch:
                // The revert uses the flag of the menu being left; SwitchMenu then updates the
                // flag for the new menu.
                RevertUserGameSettings(isControlScreen);
                SwitchMenu();
                currentMenu.Show();
                break;
            case OptionsMenuButton.Default:
                currentMenu.SetDefaults();
                break;
        }

        // Runs for every choice, including Default. It always uses the snapshot volumes, not any
        // unsaved edited values.
        ApplyChanges();
    }

    void SwitchMenu()
    {
        selectedMenu = (selectedMenu + 1) % menus.Length;
        // This must run after selectedMenu changes, because currentMenu reads the new index.
        isControlScreen = object.ReferenceEquals(currentMenu, options);
        if (GUINavigator.UsingHint) {
            SetActiveElement(0, 0);
        }
    }

    void ApplyChanges()
    {
        AudioListener.volume = sfxVolume;
        if(music != null)
        {
            music.volume = musicVolume;
        }
    }

    protected override void UpdateAnimation()
    {
        base.UpdateAnimation();
        var animationValue = AnimationValue;

        if (CurrentGUIState == GUIState.AnimateIn)
        {
            // Lerp clamps its factor, so alpha stays 0 for the first half of the animation and
            // then rises. For example, 0.75 gives 0.5 and 1 gives 1.
            float alphaValue = Mathf.Lerp(0, 1, (animationValue * 2) -1);   //Only animates the buttons in transition later in the animation curve
            UpdateGUIAlpha(alphaValue);
        }
        else if (CurrentGUIState == GUIState.AnimateOut)
        {
            float alphaValue = Mathf.Lerp(0, 1, (animationValue*2) -1);
            UpdateGUIAlpha(alphaValue);
        }
    }
    void UpdateGUIAlpha(float alphaValue)
    {
        // The cast truncates, so 0.5 gives 127. The clamp keeps values outside 0 to 1 within the
        // byte range.
        byte alphaByte = (byte)Mathf.Clamp(alphaValue * 255, 0, 255);
        options.TextColor.a = alphaByte;
        options.GuiColor.a = alphaByte;
        options.CaptionColor.a = alphaByte;

        gameplay.TextColor.a = alphaByte;
        gameplay.GuiColor.a = alphaByte;
        gameplay.CaptionColor.a = alphaByte;

        controls.SetAlpha(alphaByte);
    }

    void CopyUserGameSettings()
    {
        controller = UserGameSettings.activeController;
        sensitivity = UserGameSettings.activeSensitivity_x;
        sensitivity_y = UserGameSettings.activeSensitivity_y;
        invertY = UserGameSettings.invertY;
        leftHand = UserGameSettings.leftHand;
        doubleTapItems = UserGameSettings.doubleTapItems;
        reloadButton = UserGameSettings.reloadButton;
        smoothInput = UserGameSettings.smoothInput;
        recordGameplay = UserGameSettings.recordGameplay;

        quality_settings = UserGameSettings.activeQuality;
        sfxVolume = UserGameSettings.activeAudioVolume;
        musicVolume = UserGameSettings.activeMusicVolume;
        vibration = UserGameSettings.vibration;

        show_story = UserGameSettings.alwaysPlayStory;
        show_intro = UserGameSettings.intro_movie;
        currentLanguage = UserGameSettings.language;
        autoHost = UserGameSettings.autoHost;
    }

    void RevertUserGameSettings(bool controls)
    {
        // When true, this restores the controller, sensitivity and input group. Otherwise it
        // restores quality, audio, story, language and hosting.
        if(controls)
        {
            UserGameSettings.activeController = controller;
            UserGameSettings.activeSensitivity_x = sensitivity;
            UserGameSettings.activeSensitivity_y = sensitivity_y;
            UserGameSettings.invertY = invertY;
            UserGameSettings.leftHand = leftHand;
            UserGameSettings.doubleTapItems = doubleTapItems;
            UserGameSettings.reloadButton = reloadButton;
            UserGameSettings.smoothInput = smoothInput;
            UserGameSettings.recordGameplay = recordGameplay;
        }
        else
        {
            UserGameSettings.activeQuality = quality_settings;
            UserGameSettings.activeAudioVolume = sfxVolume;
            UserGameSettings.activeMusicVolume = musicVolume;
            UserGameSettings.vibration = vibration;
            UserGameSettings.alwaysPlayStory = show_story;
            UserGameSettings.intro_movie = show_intro;
            UserGameSettings.language = currentLanguage;
            UserGameSettings.autoHost = autoHost;
        }
    }

    bool ValuesDiffer()
    {
        // Compares all seventeen snapshot fields using exact equality, including the float
        // sensitivities and volumes.
        return  UserGameSettings.activeController != controller  ||
        UserGameSettings.activeSensitivity_x != sensitivity ||
        UserGameSettings.activeSensitivity_y != sensitivity_y ||
        UserGameSettings.invertY != invertY ||
        UserGameSettings.leftHand != leftHand ||
        UserGameSettings.doubleTapItems != doubleTapItems ||
        UserGameSettings.reloadButton != reloadButton ||
        UserGameSettings.smoothInput != smoothInput ||
        UserGameSettings.activeQuality != quality_settings ||
        UserGameSettings.activeAudioVolume != sfxVolume ||
        UserGameSettings.activeMusicVolume != musicVolume ||
        UserGameSettings.vibration != vibration ||
        UserGameSettings.alwaysPlayStory != show_story ||
        UserGameSettings.intro_movie != show_intro ||
        UserGameSettings.recordGameplay != recordGameplay ||
        UserGameSettings.language != currentLanguage ||
        UserGameSettings.autoHost != autoHost;
    }

    bool LanguagesDiffer()
    {
        return options.LanguagesDiffer();
    }
}
