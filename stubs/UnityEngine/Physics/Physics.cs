// Stand-in for the Unity engine (UnityEngine): Physics queries. Plain: they answer against the enabled colliders
// on active scene objects, each taken as a sphere (Collider.Sphere), in the layers of the mask. Triggers count, as
// with the engine's default settings; a ray that starts inside a collider does not hit it. Nothing moves or collides,
// but once a frame a trigger and a collider that overlap, either moved by a CharacterController or a Rigidbody, get
// the trigger messages.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		// Unity's default mask: every layer but "Ignore Raycast" (2).
		private const int DefaultRaycastLayers = ~(1 << 2);

		public static Vector3 gravity
		{
			get { return new Vector3(0f, -9.81f, 0f); }
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			return RaycastAll(new Ray(origin, direction), distance, layerMask).Length > 0;
		}

		public static bool Raycast(Ray ray, float distance, int layerMask)
		{
			return RaycastAll(ray, distance, layerMask).Length > 0;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			return Raycast(ray, out hitInfo, distance, DefaultRaycastLayers);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			RaycastHit[] hits = RaycastAll(ray, distance, layerMask);
			hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
			return hits.Length > 0;
		}

		// Nearest first.
		public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider collider in Colliders(layerMask))
			{
				Vector3 center;
				float radius;
				collider.Sphere(out center, out radius);
				Vector3 offset = ray.origin - center;
				float along = Vector3.Dot(offset, ray.direction);
				float outside = offset.sqrMagnitude - radius * radius;
				float square = along * along - outside;
				if (outside <= 0f || square < 0f)
					continue;
				float t = -along - Mathf.Sqrt(square);
				if (t < 0f || t > distance)
					continue;
				hits.Add(new RaycastHit { collider = collider, distance = t, point = ray.origin + ray.direction * t });
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}

		public static bool Linecast(Vector3 start, Vector3 end, int layerMask)
		{
			RaycastHit hitInfo;
			return Linecast(start, end, out hitInfo, layerMask);
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
		{
			return Raycast(new Ray(start, end - start), out hitInfo, Vector3.Distance(start, end), layerMask);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider collider in Colliders(layerMask))
			{
				Vector3 center;
				float size;
				collider.Sphere(out center, out size);
				if (Vector3.Distance(center, position) <= radius + size)
					found.Add(collider);
			}
			return found.ToArray();
		}

		// Nothing collides, so there is nothing to keep.
		public static void IgnoreLayerCollision(int layer1, int layer2)
		{
		}

		// The trigger pairs that overlapped at the last tick.
		private static HashSet<Collider[]> touching = new HashSet<Collider[]>();

		// Once a frame: OnTriggerEnter when a pair's overlap starts, OnTriggerStay while it lasts, OnTriggerExit
		// when it ends, to both objects, each given the other's collider. A pair whose collider went off or away
		// ends without a message.
		internal static void Tick()
		{
			List<Collider> all = new List<Collider>(Colliders(-1));
			List<Collider[]> now = new List<Collider[]>();
			for (int i = 0; i < all.Count; i++)
			{
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					if ((a.isTrigger || b.isTrigger) && (Moves(a) || Moves(b)) && Overlap(a, b))
						now.Add(Find(a, b) ?? new Collider[] { a, b });
				}
			}
			foreach (Collider[] pair in touching)
			{
				if (now.Contains(pair) || !Live(pair[0]) || !Live(pair[1]))
					continue;
				Send(pair, "OnTriggerExit");
			}
			foreach (Collider[] pair in now)
				Send(pair, touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
			touching = new HashSet<Collider[]>(now);
		}

		private static Collider[] Find(Collider a, Collider b)
		{
			foreach (Collider[] pair in touching)
				if ((object)pair[0] == a && (object)pair[1] == b)
					return pair;
			return null;
		}

		private static void Send(Collider[] pair, string message)
		{
			if (Live(pair[0]) && Live(pair[1]))
				pair[0].gameObject.SendMessage(message, pair[1], SendMessageOptions.DontRequireReceiver);
			if (Live(pair[0]) && Live(pair[1]))
				pair[1].gameObject.SendMessage(message, pair[0], SendMessageOptions.DontRequireReceiver);
		}

		private static bool Live(Collider collider)
		{
			return collider && collider.enabled && collider.gameObject.activeInHierarchy;
		}

		// A CharacterController, or a collider on a Rigidbody's object or under it.
		private static bool Moves(Collider collider)
		{
			if (collider is CharacterController)
				return true;
			for (Transform t = collider.transform; (object)t != null; t = t.parent)
				if (t.GetComponent<Rigidbody>() != null)
					return true;
			return false;
		}

		private static bool Overlap(Collider a, Collider b)
		{
			Vector3 centerA, centerB;
			float radiusA, radiusB;
			a.Sphere(out centerA, out radiusA);
			b.Sphere(out centerB, out radiusB);
			return Vector3.Distance(centerA, centerB) <= radiusA + radiusB;
		}

		private static IEnumerable<Collider> Colliders(int layerMask)
		{
			foreach (Collider collider in (Collider[])Object.FindObjectsOfType(typeof(Collider)))
				if (collider.enabled && (layerMask & (1 << collider.gameObject.layer)) != 0)
					yield return collider;
		}
	}
}
