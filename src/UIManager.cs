using System;
using System.Collections.Generic;

using UnityEngine;

public partial class UIManager : MonoBehaviour
{
	private const int MaxBatchCount = 32;
	private const int MaxPrimitiveCount = 64;
	private const int MaxIndexCount = MaxPrimitiveCount * 6;
	private const int MaxVertexCount = MaxBatchCount * MaxPrimitiveCount * 4;
	private const int MinHeight = 320;
	private const int MediumHeight = 480;
	private const int HighHeight = 640;
	private const int MaxHeight = 800;
	private const float DragDPI = 0.2f;
	
	public Shader shader;
	public UISheet[] Sheets;
	
	public float FieldOfView = 60f;
	public float NearPlane = 10f;
	public float FarPlane = 10000f;
	public float Depth = 5000f;
	
	public static int Width { get; private set; }
	public static int Height { get; private set; }
	public static int UnitSize { get; private set; }
	
	private static Dictionary<UISheet, TextureInfo> textures = new Dictionary<UISheet, TextureInfo>();
	private Mesh mesh;
	private Vector3[] vertices = new Vector3[MaxVertexCount];
	private Vector2[] uv = new Vector2[MaxVertexCount];
	private Color32[] colors = new Color32[MaxVertexCount];
	private int vertexCount;
	
	private struct Batch
	{
		public int[] triangles;
		public Texture2D atlas;
	}
	
	private Batch[] batches = new Batch[MaxBatchCount + 1];
	private int batchCount;
	private Material[] materials = new Material[MaxBatchCount + 1];
	
	private Texture2D dummyTexture;
	
	public class ClipConfig
	{
		public int numPlanes;
		public bool hasInnerPlanes;
		public ClipPlane[] planes = new ClipPlane[4];
		public ClipPlane[] innerPlanes = new ClipPlane[2];
	}
	
	public enum ClipMode
	{
		OUTER,
		OUTER_SINGLE,
		INNER,
		INNER_REVERSE_SINGLE
	};
	
	public struct ClipPlane
	{
		public float x, y, d;
	}

	public delegate void OnClippingDone(Texture2D atlas, int begin, int end, int clipIndex);

	private struct TmpVertex
	{
		public Vector3 position;
		public Vector2 uv;
		public Color col;
		public float d;
	}

	private class TextureInfo
	{
		public Texture2D texture;
		public int referenceCount;
	}

	private List<Streamer> streamers = new List<Streamer>();

	private static ClipConfig _tmpClip = new ClipConfig();
	private ClipConfig clipping = null;

	private TmpVertex[] tmpVert = new TmpVertex[128];
	private int tmpVertAlloc = 0;

	private static UIManager instance;
	private static bool langToggle = false;
	
	private string deviceLanguage = string.Empty;
	private bool hasFocus = true;
	
	
	private void OnApplicationFocus(bool focus)
	{
		hasFocus = focus;
	}
	

	public static UIManager Instance() { return instance; }

	public void Awake()
	{
		instance = this;

		deviceLanguage = PlayerPrefsUtility.GetStringValue("LANGUAGE", Application.systemLanguage.ToString());

       
		dummyTexture = new Texture2D(1,1,TextureFormat.ARGB32,false);
		dummyTexture.SetPixel(0,0,new Color(0,0,0,0));     
		dummyTexture.Apply();



		mesh = new Mesh();
		mesh.MarkDynamic();
		mesh.vertices = vertices;
		mesh.uv = uv;
		mesh.subMeshCount = MaxBatchCount;
		
		SetupResolution();
		LoadSheets();
		
		Matrix4x4 viewProjection = GetViewProjectionMatrix(FieldOfView, NearPlane, FarPlane, Width, Height, Depth);
		for (int i = 0; i < MaxBatchCount; ++i)
		{
			// Matrix 
			materials[i] = new Material(shader);
			materials[i].SetMatrix("_ViewProjection", viewProjection);
			
			// Geometry
			batches[i] = new Batch();
			batches[i].triangles = new int[MaxIndexCount];
			
			int startVertex = i * MaxPrimitiveCount * 4;
			for (int j = 0; j < MaxPrimitiveCount; ++j)
			{
				int t = j * 6, v = startVertex + j * 4;

				batches[i].triangles[t + 0] = v;
				batches[i].triangles[t + 1] = v + 2;
				batches[i].triangles[t + 2] = v + 1;
				batches[i].triangles[t + 3] = v;
				batches[i].triangles[t + 4] = v + 3;
				batches[i].triangles[t + 5] = v + 2;
			}
			
			mesh.SetTriangles(batches[i].triangles, i);
		}

		// Last
		batches[MaxBatchCount] = new Batch();
		materials[MaxBatchCount] = new Material(shader);
	}

	public void ClipVerticalScroll(float y0, float y1)
	{
		_tmpClip.numPlanes = 2;
		_tmpClip.planes[0].x = 0;
		_tmpClip.planes[0].y = 1;
		_tmpClip.planes[0].d = -y0;
		_tmpClip.planes[1].x = 0;
		_tmpClip.planes[1].y = -1;
		_tmpClip.planes[1].d = y1;
		_tmpClip.hasInnerPlanes = false;
		clipping = _tmpClip;
	}
	
	public void ClipVerticalScroll(float y0, float y1, float y2, float y3)
	{
		_tmpClip.numPlanes = 2;
		_tmpClip.planes[0].x = 0;
		_tmpClip.planes[0].y = 1;
		_tmpClip.planes[0].d = -y0;
		_tmpClip.planes[1].x = 0;
		_tmpClip.planes[1].y = -1;
		_tmpClip.planes[1].d = y3;
		_tmpClip.innerPlanes[0].x = 0;
		_tmpClip.innerPlanes[0].y = 1;
		_tmpClip.innerPlanes[0].d = -y1;
		_tmpClip.innerPlanes[1].x = 0;
		_tmpClip.innerPlanes[1].y = -1;
		_tmpClip.innerPlanes[1].d = y2;
		_tmpClip.hasInnerPlanes = true;
		clipping = _tmpClip;
	}
	
	public void ClipHorizontalScroll(float x0, float x1, float x2, float x3)
	{
		_tmpClip.numPlanes = 2;
		_tmpClip.planes[0].x = 1;
		_tmpClip.planes[0].y = 0;
		_tmpClip.planes[0].d = -x0;
		_tmpClip.planes[1].x = -1;
		_tmpClip.planes[1].y = 0;
		_tmpClip.planes[1].d = x3;
		
		_tmpClip.innerPlanes[0].x = 1;
		_tmpClip.innerPlanes[0].y = 0;
		_tmpClip.innerPlanes[0].d = -x1;
		_tmpClip.innerPlanes[1].x = -1;
		_tmpClip.innerPlanes[1].y = 0;
		_tmpClip.innerPlanes[1].d = x2;
		_tmpClip.hasInnerPlanes = true;
		clipping = _tmpClip;
	}

	public void ClipHorizontalScroll(float x0, float x1)
	{
		_tmpClip.numPlanes = 2;
		_tmpClip.planes[0].x = 1;
		_tmpClip.planes[0].y = 0;
		_tmpClip.planes[0].d = -x0;
		_tmpClip.planes[1].x = -1;
		_tmpClip.planes[1].y = 0;
		_tmpClip.planes[1].d = x1;
		_tmpClip.hasInnerPlanes = false;
		clipping = _tmpClip;
	}
	
	public void ClippingDisable()
	{
		clipping = null;
	}

	private void SubmitClippedPolygon(Texture2D atlas, int begin, int end, int clipIndex)
	{
		if (batches[batchCount].atlas != atlas || vertexCount + (end - begin) > MaxVertexCountForBatch())
		{
			NextBatch(atlas);
		}

		if (end - begin > 4)
		{
			AppendPoint(tmpVert[begin + 0].position, tmpVert[begin + 0].uv, tmpVert[begin + 0].col);
			AppendPoint(tmpVert[begin + 1].position, tmpVert[begin + 1].uv, tmpVert[begin + 1].col);
			AppendPoint(tmpVert[begin + 2].position, tmpVert[begin + 2].uv, tmpVert[begin + 2].col);
			AppendPoint(tmpVert[begin + 3].position, tmpVert[begin + 3].uv, tmpVert[begin + 3].col);

			tmpVert[begin + 2] = tmpVert[begin];
			SubmitClippedPolygon(atlas, begin + 2, end, clipIndex);
		} 
		else
		{
			for(int i = begin; i != end; ++i)
			{
				AppendPoint(tmpVert[i].position, tmpVert[i].uv, tmpVert[i].col);
			}

			if(end - begin == 3)
			{
				AppendPoint(tmpVert[end-1].position, tmpVert[end-1].uv, tmpVert[end-1].col);
			}
		}
	}


	private void ClipAndDrawPolygon(Texture2D atlas, int begin, int end, int clipIndex, ClipMode mode, OnClippingDone resultFn)
	{
		if (clipIndex == clipping.numPlanes)
		{
			resultFn(atlas, begin, end, clipIndex);
			return;
		}

		ClipPlane plane;
		float negate = 1;
		if (mode == UIManager.ClipMode.OUTER || mode == UIManager.ClipMode.OUTER_SINGLE)
		{
			plane = clipping.planes[clipIndex];
		}
		else
		{
			if (mode == UIManager.ClipMode.INNER_REVERSE_SINGLE)
			{
				negate = -1;
			}
			plane = clipping.innerPlanes[clipIndex];
		}




		int countInside = 0, countOutside = 0;
		for (int i = begin; i != end; ++i)
		{
			float dist = negate * (plane.x * tmpVert[i].position.x + plane.y * tmpVert[i].position.y + plane.d);
			if (dist >= 0)
			{
				countInside++;
			}
			else
			{
				countOutside++;
			}
			tmpVert[i].d = dist;
		}

		// Easy case. Everything outside planes.
		if (countInside == 0)
		{
			return;
		}

		if (countOutside == end - begin)
		{
			if (mode == UIManager.ClipMode.OUTER_SINGLE || mode == UIManager.ClipMode.INNER_REVERSE_SINGLE)
			{
				resultFn(atlas, begin, end, clipIndex);
			}
			else
			{
				ClipAndDrawPolygon(atlas, begin, end, clipIndex + 1, mode, resultFn);
			}
			return;
		}

		// Harder case. half in, half out
		int vi = begin;
		int curAllocBegin = tmpVertAlloc;
		int curAllocCount = tmpVertAlloc;
		while (tmpVert[vi].d < 0) vi++; // Find first in point

		for (int j = 0; j < end - begin; ++j)
		{
			int li = vi + 1;
			if (li == end)
			{
				li = begin;
			}

			bool bInside = tmpVert[vi].d >= 0;
			bool aInside = tmpVert[li].d >= 0;

			if (bInside)
			{
				tmpVert[curAllocCount] = tmpVert[vi];
				curAllocCount++;
			}

			if (bInside != aInside) //if they are different (in/out) calc clipped vert and use it to replace the outside vert
			{
				float fract = (0 - tmpVert[vi].d) / (tmpVert[li].d - tmpVert[vi].d);
				float invFract = 1.0f - fract;

				tmpVert[curAllocCount].position = invFract * tmpVert[vi].position + fract * tmpVert[li].position;
				tmpVert[curAllocCount].uv = invFract * tmpVert[vi].uv + fract * tmpVert[li].uv;
				tmpVert[curAllocCount].col = tmpVert[vi].col;
				++curAllocCount;
			}

			vi = li;
		}

		tmpVertAlloc = curAllocCount;
		if (mode == UIManager.ClipMode.OUTER_SINGLE || mode == UIManager.ClipMode.INNER_REVERSE_SINGLE)
		{
			resultFn(atlas, curAllocBegin, curAllocCount, clipIndex);
		}
		else
		{
			ClipAndDrawPolygon(atlas, curAllocBegin, curAllocCount, clipIndex + 1, mode, resultFn);
		}

	}
	
	public void DoAlphaBetweenPoly(Texture2D atlas, int begin, int end, int clipIndex)
	{
		ClipPlane outer = clipping.planes[clipIndex];
		ClipPlane inner = clipping.innerPlanes[clipIndex];

		for (int i = begin; i != end; ++i)
		{
			float d = tmpVert[i].position.x * outer.x + tmpVert[i].position.y * outer.y + outer.d;
			d /= Mathf.Abs(inner.d - outer.d);
			tmpVert[i].col.a *= d;
		}

		SubmitClippedPolygon(atlas, begin, end, 0);
	}

	public void DoAlphaFirstPass(Texture2D atlas, int begin, int end, int clipIndex)
	{
		ClipAndDrawPolygon(atlas, begin, end, clipIndex, UIManager.ClipMode.OUTER_SINGLE, DoAlphaBetweenPoly);
	}

	public void DrawQuad(Texture2D atlas, Vector3 position, Vector3 x, Vector3 y, Rect uv, Color color)
	{
		if(!hasFocus)
			return;

		if (clipping != null)
		{
			tmpVert[0].position = (position);
			tmpVert[0].uv = new Vector2(uv.xMin, uv.yMin);
			tmpVert[0].col = color;

			tmpVert[1].position = (position + x);
			tmpVert[1].uv = new Vector2(uv.xMax, uv.yMin);
			tmpVert[1].col = color;

			tmpVert[2].position = (position + x + y);
			tmpVert[2].uv = new Vector2(uv.xMax, uv.yMax);
			tmpVert[2].col = color;

			tmpVert[3].position = (position + y);
			tmpVert[3].uv = new Vector2(uv.xMin, uv.yMax);
			tmpVert[3].col = color;

			tmpVertAlloc = 4;
			if (clipping.hasInnerPlanes)
			{
				for (int i = 0; i < clipping.numPlanes; ++i)
				{
					ClipAndDrawPolygon(atlas, 0, 4, i, UIManager.ClipMode.INNER_REVERSE_SINGLE, DoAlphaFirstPass);
					tmpVertAlloc = 4;
				}
				ClipAndDrawPolygon(atlas, 0, 4, 0, UIManager.ClipMode.INNER, SubmitClippedPolygon);
			}
			else
			{
				ClipAndDrawPolygon(atlas, 0, 4, 0, UIManager.ClipMode.OUTER, SubmitClippedPolygon);
			}
		}
		else
		{
			if (batches[batchCount].atlas != atlas || vertexCount + 4 > MaxVertexCountForBatch())
			{
				NextBatch(atlas);
			}

			AppendPoint(position, new Vector2(uv.xMin, uv.yMin), color);
			AppendPoint(position + x, new Vector2(uv.xMax, uv.yMin), color);
			AppendPoint(position + x + y, new Vector2(uv.xMax, uv.yMax), color);
			AppendPoint(position + y, new Vector2(uv.xMin, uv.yMax), color);
		}
	}

	private static void GetTransform(Transform transform, out Vector3 position, out Vector3 right, out Vector3 up)
	{
		position = transform.position;
		right = transform.right;
		up = transform.up;
	}

	public void Draw(Transform transform, Texture2D atlas, Rect textureRectangle, Vector4 bounds, Color32 color)
	{
		Vector3 position, right, up;
		GetTransform(transform, out position, out right, out up);
		
		Vector3 Position0 = position + right * bounds.x + up * bounds.y;
		Vector3 DeltaX = right * bounds.z;
		Vector3 DeltaY = up * bounds.w;
		
		DrawQuad(atlas, Position0, DeltaX, DeltaY, textureRectangle, color);
	}

	public void Draw(Transform transform, UITexture texture, Vector4 bounds, Color32 color)
	{
		Draw(transform, texture.Atlas, texture.Rectangle, bounds, color);
	}
	
	public void Draw(Transform transform, UITexture texture, Vector2 pivot, Color32 color)
	{
		Draw(transform, texture, new Vector4(-pivot.x, -pivot.y, texture.Width, texture.Height), color);
	}
	
	public void Draw(Matrix4x4 transform, UITexture texture, Rect rect, Color32 color)
	{
		Matrix4x4 transf = Matrix4x4.TRS(new Vector3(rect.xMin, rect.yMin, 0), Quaternion.identity, new Vector3(rect.width, rect.height, 1));
		Matrix4x4 normalizeTransform = transform * transf;
		
		if (batches[batchCount].atlas != texture.Atlas || vertexCount + 4 > MaxVertexCountForBatch())
		{
			NextBatch(texture.Atlas);
		}
		
		Vector3 p2 = normalizeTransform.MultiplyPoint(Vector2.up);
		Vector3 p1 = normalizeTransform.MultiplyPoint(new Vector2(1, 1));
		Vector3 p0 = normalizeTransform.MultiplyPoint(Vector2.zero);
		Vector3 p3 = normalizeTransform.MultiplyPoint(Vector2.right);

		Rect atlasRect = texture.Rectangle;
		AppendPoint(p0, new Vector2(atlasRect.xMin, atlasRect.yMin), color);
		AppendPoint(p3, new Vector2(atlasRect.xMax, atlasRect.yMin), color);
		AppendPoint(p1, new Vector2(atlasRect.xMax, atlasRect.yMax), color);
		AppendPoint(p2, new Vector2(atlasRect.xMin, atlasRect.yMax), color);
	}


	public void Flush()
	{
		NextBatch(null);
		mesh.vertices = vertices;
		mesh.uv = uv;
		mesh.colors32 = colors;
		
		for (int i = 0; i < batchCount; ++i)
		{
			materials[i].SetPass(0);
			Graphics.DrawMeshNow(mesh, Matrix4x4.identity, i);
			batches[i].atlas = null;
		}
		
		vertexCount = 0;
		batchCount = 0;
	}

	private void SetupResolution()
	{
		bool adaptive = true;
		
		int height = Screen.height;

		while (height < MinHeight) height = height * 3 / 2;
		while (height > MaxHeight) height = height * 2 / 3;
		
		if (height < MediumHeight)
		{
			if (adaptive)
			{
				height = MinHeight;
			}
			
			UnitSize = 2;
		}
		else if (height < HighHeight)
		{
			if (adaptive)
			{
				height = MediumHeight;
			}
			
			UnitSize = 3;
		}
		else
		{
			if (adaptive)
			{
				height = HighHeight;
			}
			
			UnitSize = 4;
		}
		
		Width = Screen.width * height / Screen.height;
		Height = height;
	}

	public static int GetDragAmount()
	{
		float value = Screen.dpi * DragDPI;
		
		if(value == 0)
		{
			value = UnitSize * 4; //default drag resolution if dpi is 0
		}
		
		return Mathf.RoundToInt(value);
	}

	private void Update()
	{
		// Once a frame (by the current manager while a loader's one lingers): the screens' key and
		// gamepad navigation compares with the previous frame's state.
		if (instance == this)
			GUINavigator.UpdateActionState();

		for (int i = streamers.Count - 1; i >= 0; --i)
		{
			streamers[i].texture.Update();
			if (streamers[i].texture.Texture != null)
			{
				UpdateAtlas(streamers[i].sheet, streamers[i].texture.Texture);
				streamers.RemoveAt(i);
			}
		}
	}

	public void ChangeLanguage(string language)
	{
		deviceLanguage = language;
   		PlayerPrefs.SetString("LANGUAGE", deviceLanguage);
		PlayerPrefs.Save();
		instance.Reload();
	}
	
	public void Reload()
	{
		
		if (MenuLocalized.Instance != null)
			MenuLocalized.Instance.Reload ();
		if (ItemsLocalized.Instance != null)
			ItemsLocalized.Instance.Reload ();
		if (ItemNamesLocalized.Instance != null)
			ItemNamesLocalized.Instance.Reload ();
		if (PickupsLocalized.Instance != null)
			PickupsLocalized.Instance.Reload ();
		if (StoryLocalized.Instance != null)
			StoryLocalized.Instance.Reload ();
		if (AchievementsLocalized.Instance != null)
			AchievementsLocalized.Instance.Reload ();
		if (ChallengeLocalized.Instance != null)
			ChallengeLocalized.Instance.Reload ();
		if (TipsLocalized.Instance != null)
			TipsLocalized.Instance.Reload ();
		if (NotificationsLocalized.Instance != null)
			NotificationsLocalized.Instance.Reload ();
		Awake();
		if (Application.loadedLevel == 1)
		{
			Application.LoadLevel (Application.loadedLevelName);
		}
	}

	private void OnPostRender()
	{
		Flush();
	}
	
	private void AppendPoint(Vector3 position, Vector2 textureCoordinate, Color32 color)
	{
		vertices[vertexCount] = position;
		uv[vertexCount] = textureCoordinate;
		colors[vertexCount] = color;
		++vertexCount;
	}
	
	private int MaxVertexCountForBatch()
	{
		return MaxPrimitiveCount * (batchCount + 1) * 4;
	}

	private void NextBatch(Texture2D atlas)
	{
		if (batches[batchCount].atlas != null)
		{
			int maxVertexCount = MaxVertexCountForBatch();
			while (vertexCount < maxVertexCount)
			{
				vertices[vertexCount++] = Vector3.zero;
			}
			
			++batchCount;
		}
		
		batches[batchCount].atlas = atlas;
		materials[batchCount].mainTexture = atlas;
	}
	
	private int NextPowerOf2(int x)
	{
		int value = 1;
		while (value < x) value <<= 1;
		return value;
	}
	
	private void UpdateSheet(UISheet sheet, Texture2D atlas, int scale)
	{
		UISheet.Sprite[] sprites = sheet.Sprites;
		UISheet.BitmapFont[] fonts = sheet.Fonts;
		
		int width = NextPowerOf2(sheet.Width * scale);
		int height = NextPowerOf2(sheet.Height * scale);
		
		if(sheet.ActiveAlternative != null)
		{
			sprites = sheet.ActiveAlternative.Sprites;
			fonts = sheet.ActiveAlternative.Fonts;
			
			width = NextPowerOf2(sheet.ActiveAlternative.Width * scale);
			height = NextPowerOf2(sheet.ActiveAlternative.Height * scale);
		}
		
		foreach (UISheet.Sprite sprite in sprites)
		{
			sprite.Texture.Atlas = atlas;
			sprite.Texture.Width  = Mathf.RoundToInt(sprite.Rectangle.width  * scale);
			sprite.Texture.Height = Mathf.RoundToInt(sprite.Rectangle.height * scale);
			
			sprite.Texture.Rectangle.xMin = sprite.Rectangle.xMin * scale / width;
			sprite.Texture.Rectangle.xMax = sprite.Rectangle.xMax * scale / width;
			
			sprite.Texture.Rectangle.yMax = 1f - sprite.Rectangle.yMin * scale / height;
			sprite.Texture.Rectangle.yMin = 1f - sprite.Rectangle.yMax * scale / height;
		}
		
		foreach (UISheet.BitmapFont font in fonts)
		{
			UISheet.BitmapFont.Description description = font.Descriptions[4 - scale];
			
			font.Font.Atlas = atlas;
			font.Font.Mapping = font.Mapping;
			
			font.Font.LineSpacing = description.LineSpacing;
			font.Font.Kerning = description.Kerning;
			font.Font.Glyphs = new UIFont.Glyph[font.Mapping.Length];
			
			for (int i = 0; i < font.Font.Glyphs.Length; ++i)
			{
				Vector2 position = font.Positions[i] * scale;
				Rect rectangle = description.Rectangles[i];
				
				font.Font.Glyphs[i].bounds = rectangle;
				
				font.Font.Glyphs[i].uv.xMin = position.x / width;
				font.Font.Glyphs[i].uv.xMax = (position.x + rectangle.width) / width;
				
				font.Font.Glyphs[i].uv.yMax = 1f - position.y / height;
				font.Font.Glyphs[i].uv.yMin = 1f - (position.y + rectangle.height) / height;
			}
		}
	}
	
	private void UpdateAtlas(UISheet sheet, Texture2D atlas)
	{
		UISheet.Sprite[] sprites = sheet.Sprites;
		UISheet.BitmapFont[] fonts = sheet.Fonts;
		
		if(sheet.ActiveAlternative != null)
		{
			sprites = sheet.ActiveAlternative.Sprites;
			fonts = sheet.ActiveAlternative.Fonts;
		}
		
		foreach (UISheet.Sprite sprite in sprites)
		{
			sprite.Texture.Atlas = atlas;
		}
		
		foreach (UISheet.BitmapFont font in fonts)
		{
			font.Font.Atlas = atlas;
		}
	}
	
	private void LoadSheets()
	{
		int scale = UnitSize;
		
		for (int i = 0, n = Sheets.Length; i < n; ++i)
		{
			Sheets[i] = Instantiate(Sheets[i]) as UISheet;
			
			if (Sheets[i])
			{
				var sheet = Sheets[i];
				var atlas = LoadTexture(sheet);
				
				UpdateSheet(sheet, atlas, scale);
			}
			else
			{
				Debug.LogError("WEH");
			}
		}
		
	}
	
	private void OnDestroy()
	{
		foreach (var sheet in Sheets)
		{
			if (UnloadTexture(sheet))
			{
				foreach (var sprite in sheet.Sprites)
				{
					sprite.Texture.Atlas = null;
				}
				
				foreach (var font in sheet.Fonts)
				{
					font.Font.Atlas = null;
				}
			}
		}
	}
	
	public static int GetMaxTextureSize() {
#if UNITY_ANDROID
		using (var glClass = new AndroidJavaClass("android.opengl.GLES20")) {
			using (var buffer = new AndroidJavaClass("java.nio.IntBuffer")) {
				var result = buffer.CallStatic<AndroidJavaObject>("allocate", 1);
				var id = glClass.GetStatic<int>("GL_MAX_TEXTURE_SIZE");
				glClass.CallStatic("glGetIntegerv", id, result);
				return result.Call<int>("get", 0);
			}
		}
#else
		return 0;
#endif
	}

	private static Texture2D EmergencyScaleTexture(Texture2D source, int targetWidth, int targetHeight) 
	{
		Texture2D destTexture = new Texture2D(targetWidth, targetHeight, source.format, true);
		Color[] pixels = destTexture.GetPixels(0);
		float incX = 1f / targetWidth;
		float incY = 1f / targetHeight;
		
		for (int i = 0; i < pixels.Length; i++) 
		{
			pixels[i] = source.GetPixelBilinear(incX * (i % targetWidth), incY * Mathf.Floor(i / targetWidth));
		}
		
		destTexture.SetPixels(pixels, 0);
		destTexture.Apply();
		return destTexture;
	}

	public static Texture2D PlatformProcessTexture(Texture2D input)
	{
#if UNITY_STANDALONE
		return input;
#else
		int imageSizeX = input.width;
		int imageSizeY = input.height;
		
		int max = GetMaxTextureSize();
		while (max > 0 && imageSizeX > max) imageSizeX /= 2;
		while (max > 0 && imageSizeY > max) imageSizeY /= 2;
		
		if (imageSizeY != input.height || imageSizeX != input.width)
		{
			return EmergencyScaleTexture(input, imageSizeX, imageSizeY);
		}
		
		return input;
#endif
	}
	
	private Texture2D LoadTexture(UISheet sheet)
	{
		TextureInfo textureInfo;
		
		if (textures.TryGetValue(sheet, out textureInfo))
		{
			textureInfo.referenceCount += 1;
			return textureInfo.texture;
		}
		
		textureInfo = new TextureInfo();
		
		string path = sheet.Path;
		string scaleString = "-" + UnitSize;
		string languageExtension = string.Empty;
		//Set alternative texture:
		int foundIndex = sheet.Alternatives.FindIndex((UISheet.Alternative a_i) => { return a_i.language == deviceLanguage; });
		if (foundIndex!=-1)
		{
			sheet.ActiveAlternative = sheet.Alternatives[foundIndex];
			languageExtension = "_"+deviceLanguage;
		}
		
		if(sheet.Streaming)
		{
			textureInfo.texture = dummyTexture;
			StreamTexture(sheet, path, deviceLanguage, scaleString + ".png");
		}
		else
		{
			textureInfo.texture = Resources.Load(path + languageExtension + scaleString) as Texture2D;
			//if texture with localization not found use default:
			if (textureInfo.texture == null)
			{
				textureInfo.texture = Resources.Load(path + scaleString) as Texture2D;
				languageExtension = string.Empty;
			}

			if(textureInfo.texture != null)
			{
				textureInfo.texture = PlatformProcessTexture(textureInfo.texture);
			}
		}

		textureInfo.texture.name = path + languageExtension + scaleString;
		textureInfo.referenceCount = 1;
		textures.Add(sheet, textureInfo);

		return textureInfo.texture;
	}
	
	private bool UnloadTexture(UISheet sheet)
	{
		TextureInfo textureInfo;
		
		if (textures.TryGetValue(sheet, out textureInfo))
		{
			textureInfo.referenceCount -= 1;
			
			if (textureInfo.referenceCount == 0)
			{
				if (sheet.Streaming)
				{
					Destroy(textureInfo.texture);
				}
				else
				{
					Resources.UnloadAsset(textureInfo.texture);
				}
				textures.Remove(sheet);

				return true;
			}
		}
		
		return false;
	}
	
	private class Streamer
	{
		public UISheet sheet;
		public StreamingTexture texture;
	}
	
	private void StreamTexture(UISheet sheet, string path, string deviceLanguage, string extension)
	{
		Streamer streamer = new Streamer();
		streamer.sheet = sheet;
		streamer.texture = new StreamingTexture();
		streamer.texture.Load_Localized(path, string.Empty, extension, deviceLanguage);
		streamers.Add(streamer);
	}
	
	private static bool IsDirect3D9()
	{
		return SystemInfo.graphicsDeviceVersion.StartsWith("Direct3D 9.0");
	}
	
	private static Matrix4x4 GetViewProjectionMatrix(float fieldOfView, float near, float far, int width, int height, float depth)
	{
		Matrix4x4 projection = Matrix4x4.Perspective(fieldOfView, (float)width / height, near, far);
		projection[2,2] = -projection[2,2];
		projection[3,2] = -projection[3,2];
		
		Matrix4x4 un = projection.inverse;
		Vector4 topLeft = un * new Vector4(-1f, -1f, -1f, 1f);
		Vector4 bottomRight = un * new Vector4( 1f,  1f, -1f, 1f);
		
		float delta = depth / (near * topLeft.w);
		topLeft *= delta;
		bottomRight *= delta;

		Vector3 position = topLeft;
		Vector3 scale = new Vector3((bottomRight.x - topLeft.x) / width, (bottomRight.y - topLeft.y) / height, 1f);
		Vector3 pixelOffset = Vector3.zero;
		
		if (IsDirect3D9())
		{
			pixelOffset = new Vector3(-0.5f, +0.5f);
		}
		
		return projection
			* Matrix4x4.TRS(position, Quaternion.identity, Vector3.one)
				* Matrix4x4.TRS(Vector3.zero, Quaternion.identity, scale)
				* Matrix4x4.TRS(pixelOffset, Quaternion.identity, Vector3.one);
	}
}
