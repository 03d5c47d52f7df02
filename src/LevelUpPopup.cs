/*
 * Watches the player level each frame and queues a congratulations popup when it changes to 2 or
 * higher. The popup draws the new level number over a star through a custom draw callback. Two
 * static helpers draw font text scaled from the font's line spacing and aligned inside a box.
 */
using UnityEngine;

public partial class LevelUpPopup :MonoBehaviour {
    public UITexture star;
    public UITexture popupBackground;
    public UITexture button;
    public UITexture popupContent;
    public UIFont levelUpFont;
    /// <summary>
    /// Static, so every instance shares the last seen level.
    /// </summary>
    private static int lastSeenLevel = -1;
    
    void Update()
    {
        int curLevel = PlayerProgress.GetPlayerLevel();
        
        if (curLevel < 1)
            return;
        
        // The first valid level only seeds lastSeenLevel, so no popup appears for the level the
        // player already had.
        if (lastSeenLevel == -1)
        {
            lastSeenLevel = curLevel;
            return;
        }
        
        // Any change counts, including a drop; the popup is skipped only when the new level is
        // below 2.
        if (curLevel == lastSeenLevel)
            return;
        
        lastSeenLevel = curLevel;
        
        int initLevel = 2;
        if (curLevel < initLevel)
            return;

        GenericPopupContent p = new GenericPopupContent(1);
        p.buttonsText[0] = MenuLocalized.Instance.Get(MenuLocalizedID.Ok).ToUpper();
        p.buttonsResponses[0] = 1;
        p.caption = MenuLocalized.Instance.Get(MenuLocalizedID.Congratulations).ToUpper();


        {
            float s = UIManager.UnitSize;
            // The callback captures curLevel and s and draws a tinted panel, a star 2 units square
            // at the center, and the number; it reports the popup's own caption area.
            p.drawFn = delegate (GenericPopup popup, Rect rect, out Rect caption){
                Color32 col = new Color32(166, 30, 42, 255);
                popup.DrawTexture(popupContent, new Rect(rect.x+ s/2, rect.y + s * 2f, rect.width - s, rect.height - s*1f), col);
                
                Color32 col2 = new Color32(252, 240, 186, 255);
                popup.DrawTexture(star, new Rect(rect.center.x - s, rect.center.y - s, 2*s, 2*s), col2);
                
                UIFont curFont = levelUpFont;
                string text = curLevel.ToString();
                Vector2 pos = Vector2.zero;
                DrawFont(ref curFont, ref pos, text, s * 1.75f, Color.black);
                // With width 0, height -2s and LowerCenter, the text is centered horizontally on
                // the point and not moved vertically.
                DrawTextAligned(ref curFont, new Vector2(rect.center.x, rect.center.y - s/4), text, 0.0f, -2f*s, TextAnchor.LowerCenter, col, s*1.75f);
                caption = popup.CaptionArea;
                return true;
            };
                    
            p.backgroundTexture = popupBackground;
            
            // Falls back to the static queue when no popup instance exists.
            if (GenericPopup.Instance != null)
            {
                GenericPopup.Instance.EnqueuePopup(p);
            }
            else
            {
                GenericPopup.EnqueuePopupStatic(p);
            }
        }
    }

    /// <summary>
    /// Draws text from position with a line height of size UI units and moves position past it.
    /// </summary>
    static void DrawFont(ref UIFont font, ref Vector2 position, string text, float size, Color32 color)
    {
        UIFont.Character[] chars = new UIFont.Character[text.Length];
        int count = font.Encode(text, chars);
        float scale = size / font.LineSpacing;
        font.Draw(position, new Vector3(scale, 0, 0), new Vector3(0, scale, 0), chars, count, color);
        position.x += font.Measure(chars, count).xMax * scale;
    }

    /// <summary>
    /// Places the text in the width by height box at position by the anchor, then draws it as
    /// DrawFont does.
    /// </summary>
    static void DrawTextAligned(ref UIFont font, Vector2 position, string text, float width, float height, TextAnchor anchor, Color32 color, float size)
    {
        UIFont.Character[] chars = new UIFont.Character[text.Length];
        Rect measure = font.Measure(chars, font.Encode(text, chars));
        float scale = size / font.LineSpacing;
        // TextAnchor runs Upper, Middle, Lower rows of Left, Center, Right columns.
        position.x += (width - measure.xMax * scale) * ((int)anchor % 3) / 2;
        position.y += (height - measure.yMax * scale) * (2 - (int)anchor / 3) / 2;
        DrawFont(ref font, ref position, text, size, color);
    }
}
