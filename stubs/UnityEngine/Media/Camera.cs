// Stand-in for the Unity engine (UnityEngine): cameras. Plain: renders nothing. The projection is a
// perspective one from the camera's transform, fieldOfView (vertical, degrees) and the full Screen size.

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		private const float NearClipPlane = 0.3f;

		public float fieldOfView { get; set; } = 60f;
		public int cullingMask { get; set; } = -1;

		// The first enabled camera whose object is tagged "MainCamera", or null.
		public static Camera main
		{
			get
			{
				foreach (Object found in Object.FindObjectsOfType(typeof(Camera)))
				{
					Camera camera = (Camera)found;
					if (camera.enabled && camera.tag == "MainCamera")
					{
						return camera;
					}
				}
				return null;
			}
		}

		public float pixelWidth
		{
			get { return Screen.width; }
		}

		public float pixelHeight
		{
			get { return Screen.height; }
		}

		public float aspect
		{
			get { return pixelWidth / pixelHeight; }
		}

		// Screen x/y in pixels from the bottom left; z is the distance in front of the camera.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float halfHeight = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * local.z;
			float x = (local.x / (halfHeight * aspect) * 0.5f + 0.5f) * pixelWidth;
			float y = (local.y / halfHeight * 0.5f + 0.5f) * pixelHeight;
			return new Vector3(x, y, local.z);
		}

		// From the near plane through the screen point (z is ignored).
		public Ray ScreenPointToRay(Vector3 position)
		{
			float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float x = (position.x / pixelWidth * 2f - 1f) * tan * aspect;
			float y = (position.y / pixelHeight * 2f - 1f) * tan;
			Vector3 direction = transform.rotation * new Vector3(x, y, 1f);
			return new Ray(transform.position + direction * NearClipPlane, direction.normalized);
		}
	}
}
