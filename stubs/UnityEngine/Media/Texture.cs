// Stand-in for the Unity engine (UnityEngine): textures. Plain: a Texture2D keeps its pixels in memory
// (one level; mip levels are not made) and is never uploaded or drawn.
using System;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; internal set; }
		public int height { get; internal set; }
	}

	public class Texture2D : Texture
	{
		private Color[] pixels;

		public TextureFormat format { get; private set; }

		public Texture2D() : this(1, 1)
		{
		}

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			this.format = format;
			pixels = new Color[width * height];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && x < width && y >= 0 && y < height)
			{
				pixels[y * width + x] = color;
			}
		}

		public Color[] GetPixels(int miplevel)
		{
			return (Color[])pixels.Clone();
		}

		public void SetPixels(Color[] colors, int miplevel)
		{
			Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length));
		}

		// u, v in 0..1 with repeat wrapping, blending the four nearest pixel centres.
		public Color GetPixelBilinear(float u, float v)
		{
			float x = u * width - 0.5f;
			float y = v * height - 0.5f;
			int x0 = (int)Math.Floor(x);
			int y0 = (int)Math.Floor(y);
			float fx = x - x0;
			float fy = y - y0;
			Color bottom = Lerp(Pixel(x0, y0), Pixel(x0 + 1, y0), fx);
			Color top = Lerp(Pixel(x0, y0 + 1), Pixel(x0 + 1, y0 + 1), fx);
			return Lerp(bottom, top, fy);
		}

		public void Apply()
		{
		}

		private Color Pixel(int x, int y)
		{
			x = ((x % width) + width) % width;
			y = ((y % height) + height) % height;
			return pixels[y * width + x];
		}

		private static Color Lerp(Color a, Color b, float t)
		{
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}
	}
}
