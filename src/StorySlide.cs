/*
 * Serializable data for a story slide: a texture name and timed text entries, each with delays,
 * rectangle, audio queue and localized ID.
 */
using UnityEngine;

[System.Serializable]
public class StorySlide
{
    [System.Serializable]
    public class Content
    {
        [Range(0, 50)]
        public float duration = 3f;
        [Range(0, 50)]
        public float postSlideDelay = 1.5f;
        public Rect textRect;
        public AudioPlayQueue audioQueue;
        public StoryLocalizedID localized;
    }

    public string texture;
    public Content[] texts;
}
