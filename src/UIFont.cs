/*
 * Holds a bitmap font: a sorted character-to-glyph Mapping, per-glyph atlas UVs and bounds, and a
 * kerning table. All of these are non-serialized and must be filled at runtime before use. Encode
 * lays a string out into a Character buffer, and Measure and Draw then use that buffer's glyph
 * indices and pen positions.
 */
using UnityEngine;

public class UIFont : ScriptableObject
{
	public struct Character 
	{
		public int index;
		public Vector2 position;
	}
	
	public struct Glyph
	{
		public Rect uv;
		public Rect bounds;
	}
	
	[System.NonSerialized]
	public Texture2D Atlas;

	[System.NonSerialized]
	public int[] Mapping;

	[System.NonSerialized]
	public int LineSpacing;
	
	[System.NonSerialized]
	public Glyph[] Glyphs;

	[System.NonSerialized]
	public int[] Kerning;

	public float GetAdvance(int previous, int next)
	{
		return this.Kerning[previous * Glyphs.Length + next];
	}

	public int GetGlyphIndex(char character)
	{
		// Returns a negative value for characters that are not in the font, which Encode treats as
		// having no glyph.
		return System.Array.BinarySearch(Mapping, (int)character);
	}
	
	/// <summary>
	/// With a length of 0, the result stays inverted, with min at MaxValue and max at MinValue.
	/// </summary>
	public Rect Measure(Character[] text, int length)
	{
		Rect measure = new Rect();
		measure.xMin = float.MaxValue;
		measure.yMin = float.MaxValue;
		measure.xMax = float.MinValue;
		measure.yMax = float.MinValue;
		for (int i = 0; i < length; i++) 
		{
			Rect glyph = Glyphs[text[i].index].bounds;
			measure.xMin = System.Math.Min(measure.xMin, glyph.xMin + text[i].position.x);
			measure.xMax = System.Math.Max(measure.xMax, glyph.xMax + text[i].position.x);
			measure.yMin = System.Math.Min(measure.yMin, glyph.yMin + text[i].position.y);
			measure.yMax = System.Math.Max(measure.yMax, glyph.yMax + text[i].position.y);
		}
		return measure;
	}

	/// <summary>
	/// The buffer must hold at least as many entries as the string has mapped characters. An
	/// unmapped character adds the previous glyph's self-advance, as with a space, and breaks the
	/// kerning chain. A newline also returns x to 0 and moves down by LineSpacing, and any other
	/// unmapped character is dropped.
	/// </summary>
	public int Encode(string text, Character[] buffer)
	{
		int count = 0;
		Vector2 head = new Vector2(0, 0);
		int previous = -1;
		for (int i = 0; i < text.Length; i++) {
			int index = GetGlyphIndex(text[i]);
			if (index >= 0) {
				if (previous >= 0) {
					head.x += GetAdvance(previous, index);
				}

				buffer[count].index = index;
				buffer[count].position = head;
				count ++;
				previous = index;
			}
			else {
				if (previous >= 0) {
					head.x += GetAdvance(previous, previous);
					previous = -1;
				}
				switch (text[i]) {
				case '\n':
					head.x = 0;
					head.y -= LineSpacing;
					break;
				default:
					continue;
				}
			}
		}
		return count;
	}

	public void Draw(Vector3 position, Vector3 east, Vector3 north, Character[] text, int length)
	{
		// Draws in opaque white.
		Draw(position, east, north, text, length, new Color32(255, 255, 255, 255));
	}

	/// <summary>
	/// Each glyph becomes a quad at its bounds offset along the east and north axes, textured from
	/// the atlas UV rectangle.
	/// </summary>
	public void Draw(Vector3 position, Vector3 east, Vector3 north, Character[] text, int length, Color32 color)
	{
		UIManager manager = UIManager.Instance();
		for (int i = 0; i < length; i++) {
			int index = text[i].index;
			Rect bounds = Glyphs[index].bounds;
			Vector3 p = position + east * (bounds.xMin + text[i].position.x) + north * (bounds.yMin + text[i].position.y);
			Vector3 r = east * bounds.width;
			Vector3 u = north * bounds.height;
			manager.DrawQuad(Atlas, p, r, u, Glyphs[index].uv, color);
		}
	}

	public void Draw(Vector3 position, Vector3 east, Vector3 north, Character[] text, int length, Color32 color, UIManager manager)
	{
		for (int i = 0; i < length; i++) {
			int index = text[i].index;
			Rect bounds = Glyphs[index].bounds;
			Vector3 p = position + east * (bounds.xMin + text[i].position.x) + north * (bounds.yMin + text[i].position.y);
			Vector3 r = east * bounds.width;
			Vector3 u = north * bounds.height;
			manager.DrawQuad(Atlas, p, r, u, Glyphs[index].uv, color);
		}
	}
}
