// Stand-in for the Unity engine (UnityEngine): Rigidbody. Plain: keeps its velocity and settings; no physics step
// moves it.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public RigidbodyConstraints constraints { get; set; }

		// A force on a body of mass 1 for one physics step.
		public void AddForce(Vector3 force)
		{
			velocity = velocity + force * Time.fixedDeltaTime;
		}

		public void WakeUp()
		{
		}
	}
}
