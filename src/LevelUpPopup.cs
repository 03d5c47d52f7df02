using UnityEngine;

public partial class LevelUpPopup :MonoBehaviour {
    public UITexture star;
    public UITexture popupBackground;
    public UITexture button;
    public UITexture popupContent;
    public UIFont levelUpFont;
    /// <summary>
    /// Static so the last seen level survives the popup object being destroyed and created again.
    /// </summary>
    private static int lastSeenLevel = -1;
    
    void Update()
    {
        int curLevel = PlayerProgress.GetPlayerLevel();
        
        if (curLevel < 1)
            return;
        
        // The first valid reading only records a baseline, so the level held at startup never
        // shows a popup.
        if (lastSeenLevel == -1)
        {
            lastSeenLevel = curLevel;
            return;
        }
        
        if (curLevel == lastSeenLevel)
            return;
        
        lastSeenLevel = curLevel;
        
        // Level 1 is the starting level, so only reaching level 2 or above is congratulated.
        int initLevel = 2;
        if (curLevel < initLevel)
            return;

        GenericPopupContent p = new GenericPopupContent(1);
        p.buttonsText[0] = MenuLocalized.Instance.Get(MenuLocalizedID.Ok).ToUpper();
        p.buttonsResponses[0] = 1;
        p.caption = MenuLocalized.Instance.Get(MenuLocalizedID.Congratulations).ToUpper();


        {
            float s = UIManager.UnitSize;
            // curLevel is captured, so the popup keeps showing the level that triggered it even
            // after later level changes.
            p.drawFn = delegate (Rect rect){
                Color32 col = new Color32(166, 30, 42, 255);
                DrawTexture(popupContent, new Rect(rect.x+ s/2, rect.y + s * 2f, rect.width - s, rect.height - s*1f), col);
                
                Color32 col2 = new Color32(252, 240, 186, 255);
                DrawTexture(star, new Rect(rect.center.x - s, rect.center.y - s, 2*s, 2*s), col2);
                
                UIFont curFont = levelUpFont;
                string text = curLevel.ToString();
                Vector2 pos = Vector2.zero;
                DrawFont(ref curFont, ref pos, text, s * 1.75f, Color.black);
                DrawTextAligned(ref curFont, new Vector2(rect.center.x, rect.center.y - s/4), text, 0.0f, -2f*s, TextAnchor.LowerCenter, col, s*1.75f);

            };
                    
            p.backgroundTexture = popupBackground;
            
            // Falls back to the static queue when no popup instance exists yet, so the
            // congratulation is not lost.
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
}
