// Stand-in for the Unity engine (UnityEngine): RaycastHit, what a ray hit.
namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
		public Collider collider { get; internal set; }
	}
}
