/*
 * Asset describing a sprite sheet: its path, its size, its sprites and bitmap fonts, and
 * per-language alternative sets with their own sprites, fonts and size.
 */
using UnityEngine;
using System.Collections.Generic;


public class UISheet : ScriptableObject
{
    public string Path;
    public int Width, Height;
    public bool Streaming;
    public bool multipleLanguage = false;

    public Sprite[] Sprites;
    public BitmapFont[] Fonts;

    public List<Alternative> Alternatives;
    /// <summary>
    /// Not saved with the asset. The active language choice exists only at runtime.
    /// </summary>
    [System.NonSerialized]
    public Alternative ActiveAlternative;

    [System.Serializable]
    public class Sprite
    {
        public UITexture Texture;
        public Rect Rectangle;
    }

    [System.Serializable]
    public class BitmapFont
    {
        public UIFont Font;
        public int[] Mapping;
        public Vector2[] Positions;
        public Description[] Descriptions;

        [System.Serializable]
        public class Description
        {
            public int LineSpacing;
            public int[] Kerning;
            public Rect[] Rectangles;
        }
    }

    [System.Serializable]
    public class Alternative
    {
        public string language; 

        public Sprite[] Sprites;
        public BitmapFont[] Fonts;

        public int Width, Height;
    }
}
