/*
 * Draws short on-screen HUD messages that fade out. Each handler uses a fixed pool of message
 * objects plus a first-in, first-out queue for text that arrives when the pool is empty.
 * Initialize creates two static handlers, one left-aligned with a background and one centred at
 * double scale, each with a single slot. PostMessage routes upper-cased text to a handler by its
 * HUDMessage value, and the static Update draws every active message and recycles faded ones. Free
 * and active messages form two singly linked lists through the Next field, and a message moves
 * between them but is on exactly one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CGuiMessageHandler
{
    private class GuiMessage
    {
        public int textLength;
        /// <summary>
        /// Fixed 256-entry buffer filled by font.Encode; textLength is the count actually used.
        /// </summary>
        public UIFont.Character[] textBuffer = new UIFont.Character[256];
        public Rect textSize;

        public Color32 textColor = new Color32(255, 255, 255, 255);
        public float textScale = 1.0f;

        public GuiMessage Next;

        public UITexture icon;
        public UISlice9Texture background;

        public void Activate(UIFont font, string text, Color32 color, UISlice9Texture background, UITexture iconTexture = null)
        {
            textLength = font.Encode(text, textBuffer);
            textSize = font.Measure(textBuffer, textLength);
            textColor = color;
            // Alpha is forced to full whatever the given color says, because Update uses it as the
            // fade counter.
            textColor.a = 255;
            this.background = background;
            icon = iconTexture;
        }

        public bool Update(UIFont font, Vector3 position, TextAlignment align, float timeDelta)
        {
            // Alignment moves the draw origin: Right subtracts the scaled width, and Center
            // subtracts half the scaled width and half the scaled height.
            if (icon == null)
            {
                if (align == TextAlignment.Right)
                {
                    position.x -= textSize.xMax * textScale;
                }
                else if (align == TextAlignment.Center)
                {
                    position.x -= textSize.xMax / 2 * textScale;
                    position.y -= textSize.yMax / 2 * textScale;
                }

                if (background != null)
                {
                    background.Draw(position.x, position.y, position.x + textScale * textSize.xMax, position.y + textScale * textSize.yMax, new Color32(255, 255, 255, textColor.a), true);
                }

                font.Draw(position, new Vector3(1, 0, 0) * textScale, new Vector3(0, 1, 0) * textScale, textBuffer, textLength, textColor);
            }
            else
            {
                // The icon sits at the unshifted position, vertically centred on it; only the text
                // origin moves. For Right with text width 100, scale 2 and icon width 32, the text
                // moves left by 200 minus 32, which is 168.
                Rect iconBounds = new Rect(position.x, position.y - icon.Height * 0.5f, icon.Width, icon.Height);
                if (align == TextAlignment.Right)
                {
                    position.x -= textSize.xMax * textScale - iconBounds.width;
                }
                else if (align == TextAlignment.Center)
                {
                    position.x -= textSize.xMax / 2 * textScale - iconBounds.width;
                    position.y -= (textSize.yMax / 2 + iconBounds.height) * textScale;
                }
                else if (align == TextAlignment.Left)
                {
                    position.x += iconBounds.width;
                }

                DrawTexture(icon, iconBounds, textColor);

                font.Draw(position, new Vector3(1, 0, 0) * textScale, new Vector3(0, 1, 0) * textScale, textBuffer, textLength, textColor);
            }

            // Fades by one alpha step per call regardless of timeDelta. Starting at 255, the 255th
            // call reaches zero and returns false, so the caller recycles the message.
            return --textColor.a > 0;
        }

        private void DrawTexture(UITexture texture, Rect bounds, Color32 color)
        {
            UIManager manager = UIManager.Instance();
            manager.DrawQuad(texture.Atlas,
                             new Vector3(bounds.xMin, bounds.yMin),
                             new Vector3(bounds.width, 0, 0),
                             new Vector3(0, bounds.height, 0),
                             texture.Rectangle,
                             color);
        }
    }

    private UIFont font;
    private UISlice9Texture background;
    private Vector3 start;
    private TextAlignment align;
    private Color32 color;
    private GuiMessage freeMessages;
    private GuiMessage activeMessages;
    private List<string> queuedMessages = new List<string>();
    private List<UITexture> queuedIcons = new List<UITexture>();

    /// <summary>
    /// The first message is made outside the loop, so the pool holds count messages, and still
    /// holds one when count is zero or negative.
    /// </summary>
    public CGuiMessageHandler(UIFont font, int count, Vector3 start, TextAlignment align,  Color32 color, UISlice9Texture background, float scale = 1)
    {
        this.font = font;
        this.start = start;
        this.align = align;
        this.color = color;
        this.background = background;
        // Create pool of messages
        freeMessages = new GuiMessage();
        freeMessages.textScale = scale;
        for (int i = 1; i < count; ++i)
        {
            GuiMessage m = new GuiMessage();
            m.textScale = scale;
            m.Next = freeMessages;
            freeMessages = m;
        }
        activeMessages = null;
    }

    /// <summary>
    /// Two null slots until Initialize replaces the array. Update and Reset call into every slot,
    /// so they expect Initialize to have run.
    /// </summary>
    static CGuiMessageHandler[] messageHandlers = new CGuiMessageHandler[2];

    /// <summary>
    /// Returns all active messages to the free list without touching the queue, so queued text
    /// still appears afterwards.
    /// </summary>
    private void Restart()
    {
        while (activeMessages != null)
        {
            GuiMessage tmp = activeMessages;
            activeMessages = tmp.Next;
            tmp.Next = freeMessages;
            freeMessages = tmp;
        }
    }

    private void AddMessage(string text, UITexture icon)
    {
        // Shows the text directly only when nothing is queued, so a new message never overtakes
        // queued ones.
        if (queuedMessages.Count == 0 && freeMessages != null)
        {
            DisplayMessage(text, icon);
        }
        else
        {
            queuedMessages.Add(text);
            queuedIcons.Add(icon);
        }
    }

    private void DisplayMessage(string text, UITexture icon)
    {
        GuiMessage m = freeMessages;
        freeMessages = freeMessages.Next;
        m.Next = activeMessages;
        activeMessages = m;
        m.Activate(font, text, color, background, icon);
    }

    private void InternalUpdate(float timeDelta)
    {
        // At most one queued message is shown per update.
        if (queuedMessages.Count > 0 && freeMessages != null)
        {
            string text = queuedMessages[0];
            queuedMessages.RemoveAt(0);
            UITexture icon = queuedIcons[0];
            queuedIcons.RemoveAt(0);
            DisplayMessage(text, icon);
        }

        GuiMessage prev = null;
        GuiMessage curr = activeMessages;
        Vector3 position = start;
        while (curr != null)
        {
            // Messages are pushed at the head of the active list, so the newest is drawn at start
            // and each older one is offset by the heights of those before it.
            if (curr.Update(font, position, align, timeDelta))
            {
                position.y -= curr.textSize.height;
                prev = curr;
                curr = curr.Next;
            }
            else
            {
                // The position is not advanced for a removed message, so the next one takes over
                // its place on the same pass.
                if (prev != null)
                {
                    prev.Next = curr.Next;
                }
                else
                {
                    activeMessages = curr.Next;
                }
                GuiMessage gum = curr;
                curr = curr.Next;
                gum.Next = freeMessages;
                freeMessages = gum;
            }
        }
    }
    
    public static void Initialize(UIFont font, Color32 color, UISlice9Texture background)
    {
        messageHandlers = new CGuiMessageHandler[]
            {
				new CGuiMessageHandler(font, 1, new Vector3(16, UIManager.Height/2 + 64), TextAlignment.Left,  color, background, 1),
                new CGuiMessageHandler(font, 1, new Vector3(UIManager.Width / 2, UIManager.Height * 0.66f), TextAlignment.Center,  color, null, 2)
            };
    }

    public static void PostMessage(HUDMessage type, string content, UITexture icon = null)
    {
        if (messageHandlers == null || messageHandlers.Length == 0)
        {
            return;
        }
        // The HUDMessage value is used directly as the index, so it must be 0 or 1 to match the
        // two handlers that Initialize creates.
        if (messageHandlers[(int)type] == null)
        {
            return;
        }
        content = content.ToUpper();
        messageHandlers[(int)type].AddMessage(content, icon);
    }

    public static void Update(float delta)
    {
        foreach (CGuiMessageHandler handler in messageHandlers)
        {
            handler.InternalUpdate(delta);
        }
    }

    public static void Reset()
    {
        foreach (CGuiMessageHandler handler in messageHandlers)
        {
            handler.Restart();
        }
    }
}
