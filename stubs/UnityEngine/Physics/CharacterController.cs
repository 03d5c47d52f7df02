// Stand-in for the Unity engine (UnityEngine): CharacterController. No world to collide with: Move moves the transform
// by the whole motion and touches nothing. To the Physics queries it is a sphere of half its height around its
// center (in the object's space; (0,0,0), the transform's position, unless the scene sets it).
namespace UnityEngine
{
	public class CharacterController : Collider
	{
		private Vector3 m_Velocity;

		public float height { get; set; } = 2f;
		public Vector3 center { get; set; }

		// The last Move's motion per second.
		public Vector3 velocity
		{
			get { return m_Velocity; }
		}

		public CollisionFlags Move(Vector3 motion)
		{
			transform.position = transform.position + motion;
			m_Velocity = Time.deltaTime > 0f ? motion / Time.deltaTime : Vector3.zero;
			return CollisionFlags.None;
		}

		internal override void Sphere(out Vector3 center, out float radius)
		{
			center = transform.TransformPoint(this.center);
			radius = height * 0.5f;
		}
	}
}
