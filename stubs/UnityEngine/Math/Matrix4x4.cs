// Stand-in for the Unity engine (UnityEngine): Matrix4x4, real arithmetic. Column vectors: a point p becomes M * p;
// this[row, column]; TRS scales, then rotates, then moves.
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public struct Matrix4x4
	{
		// Sixteen values stored column by column (index = row + column * 4), copied with the struct.
		[InlineArray(16)]
		private struct Values
		{
			private float first;
		}

		private Values m;

		public float this[int row, int column]
		{
			get { return m[row + column * 4]; }
			set { m[row + column * 4] = value; }
		}

		public static Matrix4x4 identity
		{
			get
			{
				Matrix4x4 result = new Matrix4x4();
				result[0, 0] = 1f;
				result[1, 1] = 1f;
				result[2, 2] = 1f;
				result[3, 3] = 1f;
				return result;
			}
		}

		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			Vector3 column0 = q * new Vector3(s.x, 0f, 0f);
			Vector3 column1 = q * new Vector3(0f, s.y, 0f);
			Vector3 column2 = q * new Vector3(0f, 0f, s.z);
			Matrix4x4 result = new Matrix4x4();
			result.SetColumn(0, column0, 0f);
			result.SetColumn(1, column1, 0f);
			result.SetColumn(2, column2, 0f);
			result.SetColumn(3, pos, 1f);
			return result;
		}

		private void SetColumn(int column, Vector3 v, float w)
		{
			this[0, column] = v.x;
			this[1, column] = v.y;
			this[2, column] = v.z;
			this[3, column] = w;
		}

		// OpenGL-style projection: fov is the vertical angle in degrees; camera looks down -z.
		public static Matrix4x4 Perspective(float fov, float aspect, float zNear, float zFar)
		{
			float f = 1f / Mathf.Tan(fov * Mathf.Deg2Rad * 0.5f);
			Matrix4x4 result = new Matrix4x4();
			result[0, 0] = f / aspect;
			result[1, 1] = f;
			result[2, 2] = (zFar + zNear) / (zNear - zFar);
			result[2, 3] = 2f * zFar * zNear / (zNear - zFar);
			result[3, 2] = -1f;
			return result;
		}

		// Projects: divides by the resulting w.
		public Vector3 MultiplyPoint(Vector3 v)
		{
			Vector4 r = this * new Vector4(v.x, v.y, v.z, 1f);
			return new Vector3(r.x / r.w, r.y / r.w, r.z / r.w);
		}

		// All zero when the matrix cannot be inverted.
		public Matrix4x4 inverse
		{
			get
			{
				// Gauss-Jordan elimination on [this | identity].
				double[,] a = new double[4, 8];
				for (int r = 0; r < 4; r++)
				{
					for (int c = 0; c < 4; c++)
						a[r, c] = this[r, c];
					a[r, r + 4] = 1.0;
				}
				for (int c = 0; c < 4; c++)
				{
					int pivot = c;
					for (int r = c + 1; r < 4; r++)
					{
						if (System.Math.Abs(a[r, c]) > System.Math.Abs(a[pivot, c]))
							pivot = r;
					}
					if (System.Math.Abs(a[pivot, c]) < 1e-12)
						return new Matrix4x4();
					for (int k = 0; k < 8; k++)
					{
						double swap = a[c, k];
						a[c, k] = a[pivot, k];
						a[pivot, k] = swap;
					}
					double scale = a[c, c];
					for (int k = 0; k < 8; k++)
						a[c, k] /= scale;
					for (int r = 0; r < 4; r++)
					{
						if (r == c || a[r, c] == 0.0)
							continue;
						double factor = a[r, c];
						for (int k = 0; k < 8; k++)
							a[r, k] -= factor * a[c, k];
					}
				}
				Matrix4x4 result = new Matrix4x4();
				for (int r = 0; r < 4; r++)
				{
					for (int c = 0; c < 4; c++)
						result[r, c] = (float)a[r, c + 4];
				}
				return result;
			}
		}

		public static Matrix4x4 operator *(Matrix4x4 lhs, Matrix4x4 rhs)
		{
			Matrix4x4 result = new Matrix4x4();
			for (int r = 0; r < 4; r++)
			{
				for (int c = 0; c < 4; c++)
				{
					float sum = 0f;
					for (int k = 0; k < 4; k++)
						sum += lhs[r, k] * rhs[k, c];
					result[r, c] = sum;
				}
			}
			return result;
		}

		public static Vector4 operator *(Matrix4x4 lhs, Vector4 v)
		{
			return new Vector4(
				lhs[0, 0] * v.x + lhs[0, 1] * v.y + lhs[0, 2] * v.z + lhs[0, 3] * v.w,
				lhs[1, 0] * v.x + lhs[1, 1] * v.y + lhs[1, 2] * v.z + lhs[1, 3] * v.w,
				lhs[2, 0] * v.x + lhs[2, 1] * v.y + lhs[2, 2] * v.z + lhs[2, 3] * v.w,
				lhs[3, 0] * v.x + lhs[3, 1] * v.y + lhs[3, 2] * v.z + lhs[3, 3] * v.w);
		}
	}
}
