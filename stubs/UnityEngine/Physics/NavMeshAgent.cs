// Stand-in for the Unity engine (UnityEngine): NavMeshAgent. No navigation mesh exists: the agent walks straight
// along its path's corners at `speed` and stops `stoppingDistance` short of the destination. It is not a
// MonoBehaviour, so the frame loop steps every agent through TickAll.
using System.Collections.Generic;

namespace UnityEngine
{
	public class NavMeshAgent : Behaviour
	{
		// Every agent made; TickAll drops the destroyed ones.
		internal static List<NavMeshAgent> All = new List<NavMeshAgent>();

		private Vector3[] corners = new Vector3[0];
		private int nextCorner;
		private Vector3 m_Destination;
		private bool hasDestination;
		private Vector3 m_Velocity;
		private bool velocitySet;

		public float speed { get; set; } = 3.5f;
		public float stoppingDistance { get; set; }
		public bool updatePosition { get; set; } = true;
		public int walkableMask { get { return -1; } }
		public bool isOnOffMeshLink { get { return false; } }

		public NavMeshAgent()
		{
			All.Add(this);
		}

		// The agent's own position while it was given none, as with the engine.
		public Vector3 destination
		{
			get { return hasDestination ? m_Destination : transform.position; }
		}

		public bool hasPath
		{
			get { return nextCorner < corners.Length; }
		}

		// Setting it moves the agent at that velocity for the next step, instead of along the path.
		public Vector3 velocity
		{
			get { return m_Velocity; }
			set
			{
				m_Velocity = value;
				velocitySet = true;
			}
		}

		// What is left of the path, from the agent's position through the remaining corners; 0 without a path.
		public float remainingDistance
		{
			get
			{
				float distance = 0f;
				Vector3 from = transform.position;
				for (int i = nextCorner; i < corners.Length; i++)
				{
					distance += Vector3.Distance(from, corners[i]);
					from = corners[i];
				}
				return distance;
			}
		}

		// Full speed toward the next corner while the agent still has a way to go.
		public Vector3 desiredVelocity
		{
			get
			{
				if (!hasPath || remainingDistance <= stoppingDistance)
					return Vector3.zero;
				return (corners[nextCorner] - transform.position).normalized * speed;
			}
		}

		public bool SetDestination(Vector3 target)
		{
			m_Destination = target;
			hasDestination = true;
			corners = new Vector3[] { target };
			nextCorner = 0;
			return true;
		}

		public bool SetPath(NavMeshPath path)
		{
			if (path.corners.Length == 0)
				return false;
			corners = (Vector3[])path.corners.Clone();
			nextCorner = 0;
			m_Destination = corners[corners.Length - 1];
			hasDestination = true;
			return true;
		}

		public void Move(Vector3 offset)
		{
			transform.position = transform.position + offset;
		}

		// One step of dt seconds.
		internal void Tick(float dt)
		{
			if (!enabled || !gameObject.activeInHierarchy || dt <= 0f)
				return;
			Vector3 start = transform.position;
			Vector3 position = start;
			if (velocitySet)
			{
				velocitySet = false;
				position += m_Velocity * dt;
			}
			else
			{
				float travel = remainingDistance > stoppingDistance ? speed * dt : 0f;
				while (travel > 0f && hasPath)
				{
					Vector3 toCorner = corners[nextCorner] - position;
					float distance = toCorner.magnitude;
					if (distance <= travel)
					{
						position = corners[nextCorner];
						travel -= distance;
						nextCorner++;
					}
					else
					{
						position += toCorner / distance * travel;
						travel = 0f;
					}
				}
				m_Velocity = (position - start) / dt;
			}
			Vector3 heading = new Vector3(position.x - start.x, 0f, position.z - start.z);
			if (heading.sqrMagnitude > 0f)
				transform.rotation = Quaternion.LookRotation(heading);
			if (updatePosition)
				transform.position = position;
		}

		// Steps every live agent; called once per frame by the frame loop.
		internal static void TickAll(float dt)
		{
			for (int i = All.Count - 1; i >= 0; i--)
			{
				if (All[i] == null)
					All.RemoveAt(i);
			}
			foreach (NavMeshAgent agent in All.ToArray())
				agent.Tick(dt);
		}
	}
}
