/*
 * Text helpers for UIFont layout and for re-decoding strings. MeasureString encodes text into font
 * characters and returns their bounds. Every FitString overload funnels into the row-counting one,
 * which greedily wraps words to a width. The remaining methods reinterpret chars as bytes for
 * UTF-8 decoding and replace &#x hex entities.
 */
using System.Text;
using UnityEngine;

public static partial class UString
{
    public static Rect MeasureString (string text, UIFont font, float scale = 1.0f)
    {
        UIFont.Character[] chars = new UIFont.Character[text.Length];
        int count = font.Encode (text, chars);
        Rect boundingRect = font.Measure (chars, count);
        // Only the size is scaled; the rect's position stays in unscaled font units.
        boundingRect.size *= scale;

        return boundingRect;
    }

    public static string FitString (string orgString, float width, UIFont font, float scale = 1.0f)
    {
        Rect rect = new Rect ();
        return FitString (orgString, width, font, out rect, scale);
    }

    /// <summary>
    /// rect is the scaled bounding box of the wrapped text.
    /// </summary>
    public static string FitString (string orgString, float width, UIFont font, out Rect rect, float scale)
    {
        uint rows = 0;
        string result = FitString (orgString, width, font, scale, ref rows);
        rect = MeasureString (result, font, scale);
        return result;
    }

    //Version with rows
    public static string FitString (string orgString, float width, UIFont font, float scale, ref uint rows)
    {
        string result = string.Empty;
        Rect rect = new Rect (0, 0, 2, 2);
        // Existing line breaks become spaces, so the whole input is rewrapped from scratch.
        orgString = orgString.Replace ("\n", " ");
        string[] pieces = orgString.Split (' ');

        foreach (string piece in pieces) {
            // Measures all the text built so far plus this word, not just the current line.
            string tempString = result + " " + piece;
            UIFont.Character[] tempchars = new UIFont.Character[tempString.Length];
            int count = font.Encode (tempString, tempchars);
            rect = font.Measure (tempchars, count);

            // Wraps when the scaled right edge passes the width, e.g. xMin 0 and width 120 at
            // scale 0.5 give 60, which exceeds a width of 50.
            if ((rect.xMin + rect.width) * scale > width) {
                // Adds to the caller's count instead of resetting it, so rows accumulates inserted
                // breaks.
                rows += 1;
                result += '\n' + piece;
                continue;
            }

            result += ((result == string.Empty) ? (string.Empty) : (" ")) + piece;
        }

        return result;
    }

    public static string DecodeFromUtf8 (string utf8String)
    {
        byte[] unicodeBytes = new byte [utf8String.Length];

        for (int i = 0; i < utf8String.Length; i++) {
            // Keeps each char's low byte, e.g. "Ã©" becomes bytes 0xC3 0xA9, which decode as "é".
            unicodeBytes [i] = (byte)utf8String [i];
        }

        return System.Text.Encoding.UTF8.GetString (unicodeBytes, 0, unicodeBytes.Length);
    }

    public static string DecodeToUtf8 (string String)
    {
        // Same reversal, but chars map to bytes through code page 1252 before UTF-8 decoding.
        byte[] iso = System.Text.Encoding.GetEncoding (1252).GetBytes (String);

        string mystring = System.Text.Encoding.UTF8.GetString (iso);

        return mystring;
    }


    public static string DecodeHtmlChars (this string source)
    {
        string[] token = source.Split (new string[1]{"&#x"}, System.StringSplitOptions.None);

        // Token 0 precedes any entity and is left unchanged; e.g. "A&#x41;B" splits into "A" and
        // "41;B" and joins back as "AAB".
        for (int i = 1; i < token.Length; i++) {
            // Tokens without a ';', or whose text is not valid hex, stay unconverted.
            int end = token [i].IndexOf (';');
            if (end < 0)
                continue;
            string hex = token [i].Substring (0, end);

            try {
                int code = System.Convert.ToInt32 (hex, 16);
                token [i] = (char)code + token [i].Substring (end + 1);
            } catch {
            }
        }

        return string.Join (string.Empty, token);
    }
}
