/*
 * Floating screen labels tied to world points. Entries are added with a drift velocity and a draw
 * callback, Project turns their positions into normalized screen coordinates for a camera, and
 * UpdateAndDraw ages, fades, draws, moves and removes them. Project must run before drawing for
 * screenPos to follow worldPos, and a new entry's screenPos stays zero until it does. InWorldUI
 * uses the shared instance to show enemy damage numbers rising in red.
 */
using System.Collections.Generic;
using UnityEngine;

public class InWorld2D
{
    public delegate void DrawFn(PlayerHUD hud, int x, int y, byte alpha);

    private class Entry
    {
        public Vector3 worldPos;
        public Vector3 velocity;
        public Vector3 screenPos;
        public float time;
        public float displayTime;
        public float fadeTime;
        public DrawFn draw;
    }

    public static InWorld2D SharedInstance = new InWorld2D();

    private List<Entry> m_entries = new List<Entry>();

    public InWorld2D()
    {
    }

    public void Add(Vector3 worldPos, Vector3 velocity, DrawFn fn, float displayTime, float fadeTime)
    {
        Entry e = new Entry();
        e.worldPos = worldPos;
        e.velocity = velocity;
        e.time = 0.0f;
        e.displayTime = displayTime;
        e.fadeTime = fadeTime;
        e.draw = fn;
        m_entries.Add(e);
    }

    // project world postions to screen, pos normed [0,1]
    public void Project(Camera withCamera)
    {
        // Dividing by the pixel size maps WorldToScreenPoint's pixels to the range 0 to 1, so the
        // HUD can scale by its own size.
        float invWidth = 1.0f / (float)withCamera.pixelWidth;
        float invHeight = 1.0f / (float)withCamera.pixelHeight;
        
        foreach (Entry e in m_entries)
        {
            e.screenPos = withCamera.WorldToScreenPoint(e.worldPos);
            e.screenPos.x *= invWidth;
            e.screenPos.y *= invHeight;
        }
    }

    //update entries and messages
    public void UpdateAndDraw(PlayerHUD hud, float dt)
    {
        // The loop uses != Count and decrements n after RemoveAt, so the entry shifted into the
        // freed slot is not skipped.
        for (int n = 0; n != m_entries.Count; ++n)
        {
            Entry entry = m_entries[n];
            entry.time += dt;
            
            //clean up dead entries
            if (entry.time > entry.displayTime + entry.fadeTime)
            {
                m_entries.RemoveAt(n--);
                continue;
            }
            
            float alpha = 1.0f;
            // Alpha falls linearly over fadeTime: with display 0.5 and fade 0.2, time 0.6 gives
            // 0.5, drawn as 127.
            if (entry.time > entry.displayTime)
            {
                alpha = 1.0f - ((entry.time - entry.displayTime) / entry.fadeTime);
            }

            entry.draw(hud, (int)(UIManager.Width * entry.screenPos.x), (int)(UIManager.Height * entry.screenPos.y), (byte)(255 * alpha));
            // Position moves after drawing, and screen space catches up only at the next Project.
            entry.worldPos = entry.worldPos + dt * entry.velocity;
        }
    }
}

public static class InWorldUI
{
    public static void OnEnemyDamage(Vector3 worldPos, int amount)
    {
        string amtTex = amount.ToString();
        // Rises 0.8 units per second, stays 0.5 s, then fades over 0.2 s; the text is built once
        // and captured by the callback.
        InWorld2D.SharedInstance.Add(worldPos, new Vector3(0.0f, 0.8f, 0.0f), delegate(PlayerHUD hud, int x, int y, byte alpha)
                 {
                      hud.DrawTextCentered(new Vector3(x, y, 0.0f), amtTex, 0, 0, new Color32(200, 10, 10, alpha));
                 }, 0.5f, 0.2f);
    }
}
