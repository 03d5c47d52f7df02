/*
 * Plays a sequence of story slides full-screen. Each slide's texture streams in and fades in, then
 * its text lines are revealed one character at a time with optional audio, and the slide fades out
 * before the next one loads. Start either begins at slide 0 or, if the story should not play,
 * jumps straight to the end. Each frame, Update runs a small state machine (AnimateIn, Active,
 * AnimateOut) through FadeSlide and UpdateStory, polls the texture load, then redraws everything
 * with UIManager quads and the font. Past the last slide it frees the texture, destroys its object
 * and raises onFinished.
 */
using Dead;
using System;
using UnityEngine;

public class GuiStory : MonoBehaviour
{
    public delegate void OnPlaybackFinished(Dead.Player player);
    /// <summary>
    /// Raised from NextSlide after the object has been queued for destruction, with playerObject as
    /// the argument.
    /// </summary>
    public event OnPlaybackFinished onFinished;

    public string storyId = "Default";
    public Dead.Player playerObject;
    public StorySlide[] slides;
    public UIFont font;
    public UITexture textBackgroundTexture;
    public UITexture skipCutsceneIcon;

    private StorySlide currentSlide;
    private StorySlide.Content currentSlideContent;
    private StreamingTexture streamingTexture;
    private GUIState currentState;
    private AudioPlayQueue audioQueue;

    private Vector3 textPos;
    private Rect slideRect;
    private Rect textBackgroundArea;

    /// <summary>
    /// slideDuration is how long one text line stays up, its duration plus postSlideDelay;
    /// textDuration is how long the character-by-character reveal of that line takes.
    /// </summary>
    private float slideDuration;
    private float textDuration;
    private float currentStoryTimer;
    private float currentTextTimer;

    public float fadeSpeed = 2.0f;
    /// <summary>
    /// Fade progress from 0 up to at least 1; with fadeSpeed 2 a fade takes half a second.
    /// </summary>
    private float fadeValue;

    [Range(0.5f, 5.0f)]
    public float defaultSlideDuration = 3.0f;

    private int currentSlideIndex;
    private int currentTextIndex;

    private bool pendingTexture;
    private bool playerHasTouched;

    private string formatedText = string.Empty;

    public static readonly Color32 TextColor = new Color32(128, 128, 128, 255);
    private Color32 activeColor = new Color32(255, 255, 255, 0);

    /// <summary>
    /// Starts far off-screen, so a click in the first frame, before Draw has placed the icon,
    /// cannot land inside the skip circle.
    /// </summary>
    private Vector2 skipButtonPosition = new Vector2(10000, 1000);

    /// <summary>
    /// Fraction from 0 to 1 that the text backdrop and the skip icon fade up to.
    /// </summary>
    public float textBackgroundAlpha = 0f;
    private Color32 textBackgroundColor = new Color32(255, 255, 255, 0);

    void Awake()
    {
        // With no slides the component disables itself, so Unity never calls Start or Update on
        // it.
        if (slides.Length <= 0)
        {
            enabled = false;
            return;
        }

        // reset pivot before rendering
        textBackgroundTexture.Rectangle.xMin += textBackgroundTexture.Rectangle.width / 2f;
        textBackgroundTexture.Rectangle.yMin += textBackgroundTexture.Rectangle.height / 2f;

        // Moving the min corner by half the size and then setting max equal to min collapses the
        // source rectangle to its centre point; e.g. x 0, width 8 becomes xMin = xMax = 4, so
        // quads drawn with this texture sample that one point.
        textBackgroundTexture.Rectangle.xMax = textBackgroundTexture.Rectangle.xMin;
        textBackgroundTexture.Rectangle.yMax = textBackgroundTexture.Rectangle.yMin;

        streamingTexture = new StreamingTexture();
    }

    void Start()
    {
        GameTime.SetPaused(false, true);
        GameTime.SetPaused(true, false);

        if (playerObject != null)
            playerObject.enabled = false;

        if (ShouldPlayStory())
        {
            StartStory();
        }
        else
        {
            // Setting the index to slides.Length makes NextSlide step past the end, so it goes
            // straight to the finishing branch without showing a slide.
            currentSlideIndex = slides.Length;
            NextSlide();
        }
    }

    void StartStory()
    {
        SetCurrentSlide(0);
    }

    private void UpdateContent(int index)
    {
        if (audioQueue != null && audioQueue.IsPlaying)
        {
            audioQueue.StopSource();
        }

        // Reads currentTextIndex rather than index; both callers pass that same value.
        var content = currentSlide.texts[currentTextIndex];
        // E.g. duration 4 and postSlideDelay 1 keep the line up for 5 seconds, with the text fully
        // revealed after 4.
        slideDuration = content.duration + content.postSlideDelay;
        textDuration = content.duration;
        formatedText = StoryLocalized.Instance.Get(content.localized).ToUpper();
        audioQueue = content.audioQueue;
        currentSlideContent = content;
        playerHasTouched = false;
        currentStoryTimer = 0.0f;
        currentTextTimer = 0.0f;

        Rect textBackgroundRect = currentSlideContent.textRect;
        // Laid out against the current slideRect, which still belongs to the previous slide when a
        // new slide starts; Update repeats this once the new texture has loaded.
        SetupTextBackground(formatedText, textBackgroundRect);
    }


    private void NextContent()
    {
        if (++currentTextIndex < currentSlide.texts.Length)
        {
            UpdateContent(currentTextIndex);
        }
        else
        {
            // if no more content to show, start fading out;
            StartFadeOut();
        }
    }

    private void NextSlide()
    {
        if (++currentSlideIndex < slides.Length)
        {
            SetCurrentSlide(currentSlideIndex);
        }
        else
        {
            streamingTexture.Destroy();
            Destroy(this.gameObject);

            onFinished(playerObject);
        }
    }

    private void SetCurrentSlide(int index)
    {
        currentTextIndex = 0;
        currentSlideIndex = index;
        playerHasTouched = false;
        currentSlide = slides[currentSlideIndex];
        // With no text lines the slide only shows its picture for defaultSlideDuration;
        // currentSlideContent stays null, which is why Update reads textRect only when
        // formatedText is non-empty.
        if (currentSlide.texts.Length > 0)
        {
            UpdateContent(0);
        }
        else
        {
            formatedText = string.Empty;
            slideDuration = this.defaultSlideDuration;
            textDuration = 1.0f;
            currentSlideContent = null;
            audioQueue = null;
        }

        currentStoryTimer = 0.0f;
        currentTextTimer = 0f;

        // Update polls the streaming texture while this is set and starts the fade-in once the
        // texture exists.
        pendingTexture = true;
        streamingTexture.Load(currentSlide.texture);
    }

    private bool ShouldPlayStory()
    {
        string key = string.Format("PLAYCOUNT_{0}", storyId.ToUpper());
        // Increment returns the count from before this showing, so the story plays the first
        // time, or every time with alwaysPlayStory.
        int plays = PlayerPrefsUtility.Increment(key);
        return plays < 1 || UserGameSettings.alwaysPlayStory;
    }

    private void SetupSlide(Texture2D source)
    {
        // setup slide bounds

        float height = source.height;
        float width = source.width;

        // Fits the texture inside the UI area, keeping its aspect, and centres it; e.g. 1024x768
        // in a 960x640 UI gives width 960 and height 720, scaled by 640/720 to about 853x640, with
        // left about 53 and top 0.
        float slideAspect = (width / height);
        if (slideAspect < 1.0)
        {
            height = UIManager.Height;
            width = height * slideAspect;
            if (width > UIManager.Width)
            {
                // if we exceed width then limit size
                float scale = UIManager.Width / width;
                width *= scale;
                height *= scale;
            }
        }
        else
        {
            width = UIManager.Width;
            height = width / slideAspect;
            if (height > UIManager.Height)
            {
                // if we exceed height then limit size
                float scale = UIManager.Height / height;
                width *= scale;
                height *= scale;
            }
        }
        var left = (UIManager.Width - width) * 0.5f;
        var top = (UIManager.Height - height) * 0.5f;
        slideRect = new Rect(left, top, width, height);
    }

    private void SetupTextBackground(string text, Rect target, float margin = 10)
    {
        // The text box is padded by margin on each side, placed at target's fractions of 95% of
        // the slide size, pushed back inside that box, then shifted to centre the box on the
        // screen; e.g. w 912, target.x 0.5 and a measured width 0..600 give area 446..1066,
        // overflow 154, minus centring 24, so textPos.x 326 and area 316..936.
        float w = slideRect.width * 0.95f;
        float h = slideRect.height * 0.95f;

        textBackgroundArea = MeasureString(text);
        textBackgroundArea.xMin -= margin;
        textBackgroundArea.xMax += margin;
        textBackgroundArea.yMin -= margin;
        textBackgroundArea.yMax += margin;

        textPos.x = w * target.x;
        textPos.y = h * target.y;

        textBackgroundArea.x += textPos.x;
        textBackgroundArea.y += textPos.y;

        Vector3 offset = new Vector3(
            Mathf.Min(textBackgroundArea.xMin, 0f) + Mathf.Max(textBackgroundArea.xMax - w, 0f),
            Mathf.Min(textBackgroundArea.yMin, 0f) + Mathf.Max(textBackgroundArea.yMax - h, 0f)
        );

        offset -= new Vector3((UIManager.Width - w) / 2, (UIManager.Height - h) / 2);

        textPos -= offset;

        textBackgroundArea.x -= offset.x;
        textBackgroundArea.y -= offset.y;

        // pixel snap
        textPos.x = Mathf.Floor(textPos.x);
        textPos.y = Mathf.Floor(textPos.y);
    }

    private bool insideCircle(Vector2 mousePos, Vector2 circlePos, float radius)
    {
        // Comparing squared lengths gives the same answer as comparing distances without a square
        // root.
        return (mousePos - circlePos).sqrMagnitude < radius * radius;
    }

    void Update()
    {
        bool up, down, left, right, enter, fire;
        up = down = left = right = enter = fire = false;
        GUINavigator.GetInput(ref up, ref down, ref left, ref right, ref enter, ref fire);

        var mouse = GUINavigator.GotClick();

        // Any of these marks a touch, which UpdateStory turns into finishing the text reveal or
        // ending the line.
        if (up || fire || mouse)
        {
            playerHasTouched = true;
        }

        Vector2 mousePos = GUINavigator.ToUIManagerPosition(GUINavigator.GetClickPos());
        float circleRadius = skipCutsceneIcon.Width * 0.50f;
        circleRadius *= 0.9f; //make is a little smaller otherwise it doesn't work

        //only do this if not fading out already
        if (currentState == GUIState.Active)
        {
            // Fire or a click inside the skip icon's circle ends the whole story: with the index
            // at slides.Length, the fade-out leads NextSlide to the finishing branch.
            if ((fire) || ((mouse && (insideCircle(mousePos, skipButtonPosition, circleRadius)))))
            {
                currentSlideIndex = slides.Length;
                StartFadeOut();
            }
        }

        switch (currentState)
        {
            case GUIState.AnimateIn:
            case GUIState.AnimateOut:
                FadeSlide();
                break;
            case GUIState.Active:
                UpdateStory();
                break;
        }

        // Texture loading is polled in every state, so a new slide can finish loading while the
        // old fade-out is held at its end.
        if (pendingTexture)
        {
            streamingTexture.Update();

            // setup the actual size of the slide
            if (streamingTexture.Texture != null)
            {
                pendingTexture = false;
                SetupSlide(streamingTexture.Texture);
                if (!string.IsNullOrEmpty(formatedText))
                {
                    // Redone now that slideRect matches the new texture.
                    SetupTextBackground(formatedText, currentSlideContent.textRect);
                }
                StartFadeIn();
            }
        }

        Draw();
    }

    private void UpdateStory()
    {
        float dt = Time.deltaTime;

        currentStoryTimer += dt;
        currentTextTimer += dt;

        // Despite its name, done is true while the text is still being revealed.
        bool done = currentTextTimer < textDuration;

        if (audioQueue != null)
        {
            // A touch after the text is fully shown stops the current sound; Play is called
            // whenever the queue reports it is not playing.
            if (playerHasTouched && !done)
            {
                audioQueue.StopCurrentSound();
            }

            if (audioQueue.IsPlaying == true)
            {
                audioQueue.Update();
            }
            else
            {
                audioQueue.Play();
            }
        }

        // The first touch while text is revealing jumps to the full text; a touch after that jumps
        // the story timer to the end, so NextContent runs this same frame.
        if (playerHasTouched)
        {
            if (done)
            {
                currentTextTimer = textDuration;
            }
            else
            {
                currentStoryTimer = slideDuration;
            }

            playerHasTouched = false;
        }

        bool finished = currentStoryTimer >= slideDuration;
        if (finished)
        {
            NextContent();
        }
    }

    private void StartFadeIn()
    {
        fadeValue = 0.0f;
        currentState = GUIState.AnimateIn;
    }

    private void StartFadeOut()
    {
        fadeValue = 0.0f;
        currentState = GUIState.AnimateOut;
    }

    private void FadeSlide()
    {
        float t = 0f;

        // Mathf.Lerp clamps, so alpha holds at its end value once fadeValue passes 1; e.g.
        // textBackgroundAlpha 0.5 at fadeValue 0.5 gives byte alpha 63.
        fadeValue += (fadeSpeed * Time.deltaTime);

        if (currentState == GUIState.AnimateIn)
        {
            t = Mathf.Lerp(0.0f, textBackgroundAlpha, fadeValue);
        }
        else if (currentState == GUIState.AnimateOut)
        {
            t = Mathf.Lerp(textBackgroundAlpha, 0.0f, fadeValue);
        }
        textBackgroundColor.a = (byte)(255.0f * t);

        if (currentState == GUIState.AnimateIn)
        {
            t = Mathf.Lerp(0.0f, 1.0f, fadeValue);
        }
        else if (currentState == GUIState.AnimateOut)
        {
            t = Mathf.Lerp(1.0f, 0.0f, fadeValue);
        }

        activeColor.a = (byte)(255.0f * t);

        if (fadeValue < 1.0f)
            return;

        if (currentState == GUIState.AnimateIn)
        {
            currentState = GUIState.Active;
        }
        else if (currentState == GUIState.AnimateOut && !pendingTexture)
        {
            NextSlide();
        }
    }

    private void Draw()
    {
        DrawBackground();
        DrawSlide();
        DrawTextBackground();
        DrawText();

        var padding = UIManager.UnitSize * 4;
        // The rotated DrawTexture centres the quad on this position, so it is also the centre of
        // the click circle used in Update.
        skipButtonPosition = new Vector2(UIManager.Width - padding - skipCutsceneIcon.Width, padding + skipCutsceneIcon.Height);
        DrawTexture(skipCutsceneIcon, skipButtonPosition, 0f, textBackgroundColor);
    }

    private void DrawTexture(UITexture texture, Vector3 position, float rotation, Color32 color)
    {
        // Half extents along the rotated axes move the position from the centre to a corner; the
        // doubled axes then span the full width and height.
        var hsize = new Vector3(texture.Width / 2, texture.Height / 2);
        Vector3 angle = new Vector3(Mathf.Cos(rotation), Mathf.Sin(rotation));
        Vector3 right = new Vector3(-angle.y, angle.x);
        angle *= hsize.x;
        right *= hsize.y;

        position += -angle - right;

        UIManager.Instance().DrawQuad(
            texture.Atlas,
            position,
            angle * 2f,
            right * 2f,
            texture.Rectangle,
            color);
    }

    private void DrawBackground()
    {
        // draw background to avoid bluring through the edge       
        var bounds = new Rect(0f, 0f, UIManager.Width, UIManager.Height);
        DrawTexture(textBackgroundTexture, bounds);
    }

    private void DrawSlide()
    {
        if (streamingTexture.Texture != null)
            DrawTexture(streamingTexture.Texture, slideRect, activeColor);
    }

    private void DrawTextBackground()
    {
        if (!string.IsNullOrEmpty(formatedText))
            DrawTexture(textBackgroundTexture, textBackgroundArea, textBackgroundColor);
    }

    private void DrawText()
    {
        if (!string.IsNullOrEmpty(formatedText))
        {
            // E.g. a 40-character line with textDuration 4 shows 10 characters after one second,
            // and all 40 from 4 seconds on.
            float t = currentTextTimer / textDuration;
            int chars = (int)(Mathf.Clamp01(t) * formatedText.Length);
            var currentText = formatedText.Substring(0, chars).ToUpper();
            DrawText(textPos, currentText, activeColor);
        }
    }

    private void DrawTexture(UITexture texture, Rect bounds)
    {
        DrawTexture(texture, bounds, TextColor);
    }

    private void DrawTexture(Texture2D texture, Rect bounds, Color32 color)
    {
        var ui = UIManager.Instance();
        ui.DrawQuad(
            texture,
            new Vector3(bounds.xMin, bounds.yMin),
            new Vector3(bounds.width, 0f, 0f),
            new Vector3(0f, bounds.height, 0f),
            new Rect(0.0f, 0.0f, 1.0f, 1.0f),
            color);
    }

    private void DrawTexture(UITexture texture, Rect bounds, Color32 color)
    {
        var ui = UIManager.Instance();
        ui.DrawQuad(
            texture.Atlas,
            new Vector3(bounds.xMin, bounds.yMin),
            new Vector3(bounds.width, 0f, 0f),
            new Vector3(0f, bounds.height, 0f),
            texture.Rectangle,
            color);
    }

    private void DrawText(Vector3 position, string text, Color32 color)
    {
        var chars = new UIFont.Character[text.Length];
        // The buffer is sized to the text length; only the first encoded characters are drawn.
        int encoded = font.Encode(text, chars);

        font.Draw(
            position,
            new Vector3(1, 0, 0),
            new Vector3(0, 1, 0),
            chars,
            encoded,
            color);
    }

    private Rect MeasureString(string text)
    {
        var chars = new UIFont.Character[text.Length];
        int encoded = font.Encode(text, chars);
        return font.Measure(chars, encoded);
    }
}
