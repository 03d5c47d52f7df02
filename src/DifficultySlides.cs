/*
 * RectUtil adds corner and half-size helpers to Rect. DifficultySlides holds a serialized list of
 * difficulty slides, plus layout rects that are not serialized and that the owning screen fills in
 * at run time. Clicks are hit-tested against each active slide's rect. A hit selects that slide
 * and writes its difficulty asset to the global game settings.
 */
using UnityEngine;

public static class RectUtil {
  /// <summary>
  /// Upper corners use yMax and lower corners use yMin, so these names assume a y-up layout.
  /// </summary>
  public static Vector2 upperLeft(this Rect rect){ return new Vector2(rect.x, rect.yMax); }
  public static Vector2 lowerLeft(this Rect rect){ return new Vector2(rect.x, rect.yMin); }
  public static Vector2 upperRight(this Rect rect){ return new Vector2(rect.xMax, rect.yMax); }
  public static Vector2 lowerRight(this Rect rect){ return new Vector2(rect.xMax, rect.yMin); }
  public static Vector2 halfExtent(this Rect rect){ return new Vector2(rect.width * 0.5f, rect.height * 0.5f); }
}

[System.Serializable]
public class DifficultySlides
{
    [System.Serializable]
    public class Slide
    {
        public DifficultyAsset difficulty;
        public UITexture texture;
        public UITexture selectedTexture;
        [System.NonSerialized]
        public Rect rect;
        public bool isActive = false;
    }
    
    public UISlice9Texture background;
    public UITexture button;
    public Slide[] slides;
    public float titleRectHeight = 2.0f;
    [System.NonSerialized]
    public Rect titleRect;
    [System.NonSerialized]
    public Rect drawRect;
    [System.NonSerialized]
    public Rect infoRect;
    [System.NonSerialized]
    public Rect infoTextRect;
    [System.NonSerialized]
    public Rect startButtonRect;
    
    [System.NonSerialized]
    public float activeToInactiveWidth;
    [System.NonSerialized]
    public float activeToInactiveHeight;
    [System.NonSerialized]
    public int selected = 0;
    
    /// <summary>
    /// Every active slide whose rect contains the point is selected in turn, so with overlapping
    /// rects the highest index wins.
    /// </summary>
    public void UpdateInput(Vector2 clickPos)
    {
        for (int i = 0, c = slides.Length; i < c; ++i)
        {
            if (slides[i].isActive)
            {
                if (slides[i].rect.Contains(clickPos))
                {
                    SelectDifficulty(i);
                }
            }
        }
    }
    
    public void SelectDifficulty(int index)
    {
        // An index at or past the end is ignored, leaving both the selection and the global
        // difficulty as they were.
        if (index < slides.Length)
        {
            selected = index;
            GlobalGameSettings.difficulty = slides[index].difficulty;
        }
    }
    
    public void CycleDifficulty(int step)
    {
        // Only moves the selected index, clamped to the first and last slide; unlike
        // SelectDifficulty it leaves GlobalGameSettings.difficulty unchanged.
        selected = Mathf.Clamp(selected + step, 0, slides.Length - 1);
    }
}
