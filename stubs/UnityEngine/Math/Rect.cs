// Stand-in for the Unity engine (UnityEngine): Rect, a rectangle by its corner x, y and its width, height.
namespace UnityEngine
{
	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public Vector2 position
		{
			get { return new Vector2(x, y); }
			set
			{
				x = value.x;
				y = value.y;
			}
		}

		public Vector2 size
		{
			get { return new Vector2(width, height); }
			set
			{
				width = value.x;
				height = value.y;
			}
		}

		public Vector2 center
		{
			get { return new Vector2(x + width * 0.5f, y + height * 0.5f); }
		}

		// Setting a side moves only that side: the opposite side stays where it was.
		public float xMin
		{
			get { return x; }
			set
			{
				float oldMax = xMax;
				x = value;
				width = oldMax - x;
			}
		}

		public float yMin
		{
			get { return y; }
			set
			{
				float oldMax = yMax;
				y = value;
				height = oldMax - y;
			}
		}

		public float xMax
		{
			get { return x + width; }
			set { width = value - x; }
		}

		public float yMax
		{
			get { return y + height; }
			set { height = value - y; }
		}

		// The minimum edges count as inside, the maximum ones do not.
		public bool Contains(Vector2 point)
		{
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}

		public static bool operator ==(Rect a, Rect b)
		{
			return a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height;
		}

		public static bool operator !=(Rect a, Rect b)
		{
			return !(a == b);
		}

		public override string ToString()
		{
			return string.Format("(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
		}
	}
}
