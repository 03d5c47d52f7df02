// Stand-in for the Unity engine (UnityEngine): NavMesh queries. No navigation mesh exists: the whole world counts as
// walkable and open, so every point is on the mesh, nothing blocks a line and paths are straight.
namespace UnityEngine
{
	public static class NavMesh
	{
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int allowedMask)
		{
			hit = new NavMeshHit();
			return true;
		}

		// True when an edge blocks the line; never here.
		public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, int passableMask)
		{
			hit = new NavMeshHit();
			return false;
		}

		public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int passableMask, NavMeshPath path)
		{
			path.corners = new Vector3[] { sourcePosition, targetPosition };
			return true;
		}
	}

	public struct NavMeshHit
	{
	}

	public class NavMeshPath
	{
		internal Vector3[] corners = new Vector3[0];
	}
}
