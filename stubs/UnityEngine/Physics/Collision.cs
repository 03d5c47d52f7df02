// Stand-in for the Unity engine (UnityEngine): Collision, what OnCollisionEnter gets. No physics world sends it.
namespace UnityEngine
{
	public class Collision
	{
		public Collider collider { get; internal set; }
		public Vector3 relativeVelocity { get; internal set; }

		// The object of the collider that was hit.
		public GameObject gameObject
		{
			get { return collider != null ? collider.gameObject : null; }
		}
	}
}
