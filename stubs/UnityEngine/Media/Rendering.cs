// Stand-in for the Unity engine (UnityEngine): renderers, meshes, materials, shaders, Graphics, Gizmos
// and render/quality settings. Plain: keeps the values set on them and draws nothing.

namespace UnityEngine
{
	public class Renderer : Component
	{
		private Material instance;

		public bool enabled { get; set; } = true;
		public Material sharedMaterial { get; set; }

		// Nothing is culled: an enabled renderer on an active object counts as seen.
		public bool isVisible
		{
			get { return enabled && gameObject.activeInHierarchy; }
		}

		// Like the engine, the first read makes this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				if (instance == null || sharedMaterial != instance)
				{
					instance = sharedMaterial != null ? new Material(sharedMaterial) : new Material();
					sharedMaterial = instance;
				}
				return instance;
			}
			set
			{
				instance = value;
				sharedMaterial = value;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
		public Transform[] bones { get; set; } = new Transform[0];
		public Transform rootBone { get; set; }
	}

	public class LineRenderer : Renderer
	{
		/// <summary>
		/// Ignored, as is SetWidth: nothing is kept, while Unity stores the point for drawing the
		/// line.
		/// </summary>
		public void SetPosition(int index, Vector3 position)
		{
		}

		public void SetWidth(float start, float end)
		{
		}
	}

	public class MeshFilter : Component
	{
		private Mesh own;

		public Mesh mesh
		{
			get
			{
				if (own == null)
				{
					own = new Mesh();
				}
				return own;
			}
			set { own = value; }
		}
	}

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Color32[] colors32 { get; set; } = new Color32[0];
		public int subMeshCount { get; set; } = 1;

		public void MarkDynamic()
		{
		}

		/// <summary>
		/// The triangles are dropped, while Unity stores them as that submesh's index list.
		/// </summary>
		public void SetTriangles(int[] triangles, int submesh)
		{
		}
	}

	public class Shader : Object
	{
		public static int globalMaximumLOD { get; set; } = int.MaxValue;

		public int maximumLOD { get; set; } = int.MaxValue;

		public static void WarmupAllShaders()
		{
		}
	}

	public class Material : Object
	{
		private readonly Shader ownShader;

		public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
		public Texture mainTexture { get; set; }
		public Vector2 mainTextureOffset { get; set; }

		public Material()
		{
			ownShader = new Shader();
		}

		public Material(Shader shader)
		{
			ownShader = shader ?? new Shader();
		}

		public Material(Material source)
		{
			name = source.name;
			ownShader = source.shader;
			color = source.color;
			mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset;
		}

		public Shader shader
		{
			get { return ownShader; }
		}

		/// <summary>
		/// Empty, as is SetMatrix: the value is not kept, while Unity sets the shader property.
		/// </summary>
		public void SetVector(string propertyName, Vector4 vector)
		{
		}

		public void SetMatrix(string propertyName, Matrix4x4 matrix)
		{
		}

		/// <summary>
		/// Always true, while Unity returns false when the pass cannot be used.
		/// </summary>
		public bool SetPass(int pass)
		{
			return true;
		}
	}

	public static class Graphics
	{
		public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix, int materialIndex)
		{
		}
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = new Color(1f, 1f, 1f, 1f);

		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}

		public static void DrawWireSphere(Vector3 center, float radius)
		{
		}
	}

	public static class RenderSettings
	{
		public static bool fog { get; set; }
		public static FogMode fogMode { get; set; }
		public static Color fogColor { get; set; }
		public static float fogDensity { get; set; }
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; }
	}

	public static class QualitySettings
	{
		/// <summary>
		/// Empty: the quality level stays as it was, unlike in Unity.
		/// </summary>
		public static void SetQualityLevel(int index)
		{
		}
	}
}
