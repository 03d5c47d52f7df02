// Stand-in for the Unity engine (UnityEngine): Collider and SphereCollider. Plain: they keep their settings; the
// bounds are a point at the transform's position; to the Physics queries each collider is a sphere.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		public Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}

		// The point of the bounds nearest to position.
		public Vector3 ClosestPointOnBounds(Vector3 position)
		{
			Bounds b = bounds;
			Vector3 min = b.min;
			Vector3 max = b.max;
			return new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
		}

		// The sphere Physics takes this collider as: here half a unit around the transform's position.
		internal virtual void Sphere(out Vector3 center, out float radius)
		{
			center = transform.position;
			radius = 0.5f;
		}
	}

	public class SphereCollider : Collider
	{
		public float radius { get; set; } = 0.5f;
		public Vector3 center { get; set; }

		internal override void Sphere(out Vector3 center, out float radius)
		{
			center = transform.TransformPoint(this.center);
			radius = this.radius;
		}
	}
}
