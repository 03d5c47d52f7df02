// Stand-in for the Unity engine (UnityEngine): Physics queries. No physics world exists: nothing is ever hit.
namespace UnityEngine
{
	public static class Physics
	{
		public static Vector3 gravity
		{
			get { return new Vector3(0f, -9.81f, 0f); }
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			return false;
		}

		public static bool Raycast(Ray ray, float distance, int layerMask)
		{
			return false;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			return false;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			return false;
		}

		public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask)
		{
			return new RaycastHit[0];
		}

		public static bool Linecast(Vector3 start, Vector3 end, int layerMask)
		{
			return false;
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
		{
			hitInfo = new RaycastHit();
			return false;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			return new Collider[0];
		}

		// Nothing collides anyway, so there is nothing to keep.
		public static void IgnoreLayerCollision(int layer1, int layer2)
		{
		}
	}
}
