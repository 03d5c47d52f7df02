/*
 * Draws a status strip with a level bar on the left and two currency counters to its right, and
 * turns touches on those counters into a switch to the shop screen. Awake caches the store and
 * runs RefreshData to work out the level fill fraction from player progress. SetPosition must then
 * be called to store the strip area and lay out the three rectangles; until then they are empty
 * and GetDrawArea returns the default 0,0,2,2. Each Draw call applies the given alpha, then paints
 * the background, the level bar and both counters, reading the counts from the store every time.
 */
using UnityEngine;

/**
 * User interface widget that displays two plank-like bars:
 * Top bar shows level and experience
 * Bottom bar shows amount of gold and number of diamond
 */
[AddComponentMenu ("Scripts/GUI/ScreenComponents/StatusBar")]
public class StatusBar : MonoBehaviour
{	
	public UITexture goldTexture        = null; //dump texture
	public UITexture cashTexture        = null; //dump texture
	public UISlice9Texture levelBar     = null; //dump texture
	public UISlice9Texture levelBarBackground = null; //dump texture 
	public UISlice9Texture barBackground = null; 
    public UIFont font                  = null;
    public ShopScreen2 shopLink = null;  // Press on coins or gold to open shop.

    // internal
    int  currentLevel       = 0;
    /// <summary>
    /// Fraction of the level bar to fill, kept between 0 and 1 by RefreshData; DrawExperience uses
    /// it to set the clip width.
    /// </summary>
    float levelPercentage    = 0f;
    int coinCount           = 0;
    int diamondCount        = 0;
    
    // internal 
    Rect xpRect;
    Rect goldRect;
    Rect cashRect;
    Rect statusBarArea      = new Rect(0, 0, 2, 2);

    Store store = null;

    Color32 WhiteColor = UIColor.White;
    Color32 XpBlue = new Color32(28, 107, 127, 255);
	static Color32 TextColor = UIColor.Text;

	float ScaleFactor = 1f;
    
    public Rect GetDrawArea() { return statusBarArea; }
    public Rect GetGoldArea() { return goldRect; }

    void Awake()
    {
        store = Store.Instance;

        RefreshData();
    }

    /// <summary>
    /// Takes the fraction of the way from the experience value for the current level to that for
    /// the next. For example, 100 and 300 with 250 earned gives 150 / 200 = 0.75. At max level the
    /// bar is simply full.
    /// </summary>
    public void RefreshData()
    {
        // grab from progress
        this.currentLevel = PlayerProgress.GetPlayerLevel();
        if (PlayerProgress.IsMaxLevel(this.currentLevel))
            levelPercentage = 1f;
        else
        {
            int prevLevel = PlayerProgress.GetLevelExperience(this.currentLevel),
                nextLevel = PlayerProgress.GetLevelExperience(this.currentLevel + 1),
                currLevel = PlayerProgress.GetPlayerExperience();
            float range = (nextLevel - prevLevel),
                  curval = (currLevel - prevLevel);
            levelPercentage = curval / range;
            // The clamp keeps the bar inside its frame if stored experience falls outside the two
            // level values.
            levelPercentage = Mathf.Clamp(levelPercentage, 0f, 1f);
        }

    }
    
    /// <summary>
    /// Layout depends on this call, so call it again whenever the strip area or UIManager's unit
    /// size or width changes.
    /// </summary>
    public void SetPosition(Rect drawRect)
    {
        statusBarArea = drawRect;
        SetupGUI();
    }

    // pre-calculate collider areas
    void SetupGUI()
    {
		float unitSize = UIManager.UnitSize;
		float currencyWidth = 70 * unitSize;
		float currencyHeight = 50f * unitSize;
		float currencyMargin = 20 * unitSize;
		float currenciesWidth = (currencyWidth + 2.0f * currencyHeight + 2.0f * currencyMargin);
		
		// The block is centered on the screen. With unitSize 1, the widths come to 70 + 2*50 +
		// 2*20 = 210, so on a 1024-wide screen barX is 407. That puts xpRect at 407, cashRect at
		// 497 and goldRect at 567, each 50 wide, ending at 617.
		float barX = 0.5f * (UIManager.Width - currenciesWidth);
		float barTop = statusBarArea.yMin + 2.0f * unitSize;
		float barBottom = statusBarArea.yMax - 1.0f * unitSize;
		
		float centerBar = 0.5f * (barBottom + barTop);
		
		// The level bar takes its height from the background texture plus a small margin and is
		// centered vertically on the strip, while the two currency rects span the full inner
		// height.
		float expBarHeight = levelBarBackground.Texture.Height + 2 * unitSize;
		xpRect = new Rect(barX, centerBar - 0.5f * expBarHeight, currencyWidth, expBarHeight);
		cashRect = new Rect(barX + currencyWidth + currencyMargin, barTop, currencyHeight, barBottom - barTop);
		goldRect = new Rect(barX + currencyWidth + currencyHeight + 2.0f * currencyMargin, barTop, currencyHeight, barBottom - barTop);
    }
    
      public void SetExperience(int level, int currentExperience, int maxEperience)
      {
        currentLevel = level;
        levelPercentage = (float) currentExperience / (float) maxEperience;
      }
    
    
    // @RETURNS true if one of the two currency widgets is touched.
    public bool ClickedShopLink( GuiScreen from, Vector2 position )
    {
        // Returning true lets the caller treat the touch as handled. When the touch comes from
        // another screen, that screen is deactivated and the shop is activated before navigating.
        if ( cashRect.Contains( position ) || goldRect.Contains( position ) )
        {
          	if (from != shopLink)
          	{
          		from.SetActive(false, true, null);
				shopLink.SetActive(true, true, null);
          	}
            shopLink.GotoBuyCurrencies();
            // The buy-currencies page is always opened; a touch on the right-hand slot also moves
            // on to the cheapest offer, with 100 passed through.
            if ( goldRect.Contains( position ))
              shopLink.GotoCheapestGold(100);
            return true;
        }
        return false;
    }

    #region Drawing
    
    public void Draw(Color32 color)
    {
        // TextColor is static, so this assignment changes the default text colour for every
        // StatusBar, not just this one. The two instance colours only take the alpha, so a fade
        // applies to all parts.
        TextColor = color;
        WhiteColor.a = color.a;
        XpBlue.a = color.a;
        
        DrawBackground();
		
		DrawExperience();
        // store.GetGold() is drawn by DrawCash in cashRect, and store.GetDiamonds() by DrawGold in
        // goldRect.
        DrawCash(store.GetGold());

        DrawGold(store.GetDiamonds());
    }
    
    void DrawBackground()
    {
        // Texture
		if (barBackground != null)
		{
			barBackground.Draw(statusBarArea.xMin, statusBarArea.yMin, statusBarArea.xMax, statusBarArea.yMax, WhiteColor, true);
		}
    }
	
    void DrawExperience()
    {
		// level
        levelBarBackground.Draw(xpRect.xMin, xpRect.yMin, xpRect.xMax, xpRect.yMax, WhiteColor, true);
		
		// Clipping starts 10 units left of the bar and ends at the filled fraction of its width,
		// so only that part of the full bar shows. With width 70 and 0.5, it ends at xMin + 35.
		UIManager.Instance().ClipHorizontalScroll(xpRect.xMin - 10.0f, xpRect.xMin + levelPercentage * (xpRect.xMax - xpRect.xMin));
		levelBar.Draw(xpRect.xMin, xpRect.yMin, xpRect.xMax, xpRect.yMax, WhiteColor, true);
		// Clipping must be switched off before the label is drawn, or the text would be cut at the
		// fill edge as well.
		UIManager.Instance().ClippingDisable();
		DrawTextCentered(new Vector3(xpRect.xMin, xpRect.yMin,0), "LEVEL " + currentLevel, (int)xpRect.width, (int)xpRect.height); 
    }

    void DrawGold(int gold)
    {
		float height = goldTexture.Height;
		float barCenter = 0.5f * (goldRect.yMin + goldRect.yMax);
		// The icon keeps its own size and is centered vertically on the slot. The number sits just
		// right of it, with a gap of 0.1 of the icon height, and is raised a quarter of the
		// height; N0 adds digit grouping for the current culture.
		Rect texturePosition = new Rect(goldRect.xMin, barCenter - 0.5f * height, goldTexture.Width, goldTexture.Height);
		
        DrawTexture(goldTexture, texturePosition, WhiteColor);
        DrawText(new Vector3(texturePosition.xMax + 0.1f * height, texturePosition.yMin + 0.25f * height, 0), gold.ToString("N0"), WhiteColor);
    }

    void DrawCash(int cash)
    {
		float height = cashTexture.Height;
		float barCenter = 0.5f * (cashRect.yMin + cashRect.yMax);
		Rect texturePosition = new Rect(cashRect.xMin, barCenter - 0.5f * height, cashTexture.Width, cashTexture.Height);
		
        DrawTexture(cashTexture, texturePosition, WhiteColor);
		DrawText(new Vector3(texturePosition.xMax + 0.1f * height, texturePosition.yMin + 0.25f * height, 0), cash.ToString("N0"), WhiteColor);
    }

    protected void DrawText(Vector3 position, string text)
    {
        DrawText(position, text, TextColor);
    }

    protected void DrawText(Vector3 position, string text, Color32 color)
    {
        // The buffer is sized to the text length, and Encode reports how many entries it actually
        // filled, which is the count passed to Draw.
        UIFont.Character[] characters = new UIFont.Character[text.Length];
        int numCharacters = font.Encode(text, characters);
        font.Draw(position, new Vector3(1, 0, 0), new Vector3(0, 1, 0), characters, numCharacters, color);
    }

    protected void DrawTextCentered(Vector3 position, string text, int width, int height)
    {
        DrawTextCentered(position, text, width, height, TextColor);
    }

    protected void DrawTextCentered(Vector3 position, string text, int width, int height, Color32 color)
    {
        UIFont.Character[] characters = new UIFont.Character[text.Length];

        int numCharacters = font.Encode(text, characters);

        Rect dimensions = font.Measure(characters, numCharacters);
        // Splits the spare space evenly and floors it to whole units, and subtracting xMin cancels
        // the glyph run's own left offset. For a box 70 wide and text 40 wide, the text shifts
        // right by 15.
        position.x += Mathf.Floor((width - dimensions.width) / 2.0f) - dimensions.xMin;
        position.y += Mathf.Floor((height - dimensions.height) / 2.0f);

        font.Draw(position, new Vector3(1, 0, 0), new Vector3(0, 1, 0), characters, numCharacters, color);
    }
    
      protected void DrawTexture(UITexture texture, Rect bounds)
      {
        DrawTexture(texture, bounds, TextColor);
      }
      
      protected void DrawTexture(UITexture texture, Rect bounds, Color32 color)
      {
		UIManager uiManager = UIManager.Instance();
		// The quad is given by its corner plus two edge vectors, and the texture's sub-rectangle
		// in the atlas picks the image.
		uiManager.DrawQuad(texture.Atlas, new Vector3(bounds.xMin, bounds.yMin), new Vector3(bounds.width, 0, 0), new Vector3(0, bounds.height, 0), texture.Rectangle, color);
      }

    #endregion

  }
