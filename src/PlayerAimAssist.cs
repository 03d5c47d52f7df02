/*
 * Selects an aim-assist target and tracks its movement. UpdateAt gathers active enemies under the
 * "Enemys" hierarchy that lie inside a flat cone and a sideways distance of the given transform's
 * forward axis. It sorts them with the previous target first and the rest by sideways distance,
 * then keeps the first one that a raycast reaches unblocked. While the same target stays chosen,
 * its per-frame displacement fills a ring buffer that GetPredictedNextPos averages. Reset clears
 * the target and suspends selection for a short delay.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerAimAssist
{
	/// <summary>
	/// The average always divides by this count, so empty slots count as zero movement.
	/// </summary>
	private const int SAMPLE_COUNT = 8;

	public struct Target
	{
		public GameObject which;
		public float sin;
		public float cos;
		public float distance;
		public float aimDist;
	};

	public static List<Target> s_targets = new List<Target>();
	public static Target s_lastTarget = new Target();
	public static bool s_targetIsGood = false;

	public static float s_resetItTimer = 0f;

	private static Vector3[] s_previousMovement = new Vector3[SAMPLE_COUNT];

	private static int s_predictionIndex = 0;
	private static Vector3 s_previousPosition;

	public static void Reset()
	{
		ResetPrediction();

		s_lastTarget = new Target();

		s_targetIsGood = false;
		s_resetItTimer = 0.2f;
	}

	/// <summary>
	/// Extrapolates 128 times the mean displacement from the last target; one sample of (0.1,0,0)
	/// and seven zeros gives an offset of (1.6,0,0).
	/// </summary>
	public static Vector3 GetPredictedNextPos()
	{
		Vector3 a = Vector3.zero;

		for(int ii=0;ii<SAMPLE_COUNT;ii++)
		{
			a += s_previousMovement[ii];
		}
		a /= (float)SAMPLE_COUNT;

		return s_lastTarget.which.transform.position + a * 128.0f;
	}
	public static void UpdatePredition(Vector3 vec)
	{
		s_previousMovement[s_predictionIndex] = vec;
		s_predictionIndex = (s_predictionIndex + 1) % SAMPLE_COUNT;
	}
	public static void ResetPrediction()
	{
		s_previousPosition = Vector3.zero;
		for(int ii=0;ii<SAMPLE_COUNT;ii++)
		{
			s_previousMovement[ii] = Vector3.zero;
		}
		s_predictionIndex = 0;
	}

	// a transform that represents the forward direction of the player.
	public static void UpdateAt( Transform tr, float max_dist, float max_cos )
	{
		if (s_resetItTimer > 0f)
		{
			s_resetItTimer -= Time.unscaledDeltaTime;
			s_targetIsGood = false;

			ResetPrediction();
			return;
		}

		Vector3 forward = tr.TransformDirection(new Vector3(0f,0f,1f));
		Vector3 playerPoint = tr.position;

		playerPoint.y = 0f;
		forward.y = 0f;
		forward = forward.normalized;

		s_targets.Clear();

		var enemys = GameObject.Find("Enemys").transform;
		for (var i = 0; i < enemys.childCount; i++)
		{ 
			var enemiesOfType = enemys.GetChild(i);
			for (var j = 0; j < enemiesOfType.childCount; j++)
			{
				var enemyRelevant = enemiesOfType.GetChild(j).gameObject;
				if (!enemyRelevant.activeSelf)
				{
					continue;
				}
				
				var enemyScript = enemyRelevant.GetComponent<CEnemy>();
				if (enemyScript && enemyScript.currentHealth < 1)
				{
					continue;
				}

                if (enemyScript && (enemyScript.IsFlying || enemyScript.Blind))
                {
                    continue;
                }
				
				Vector3 point = new Vector3(enemyRelevant.transform.position.x, 0f, enemyRelevant.transform.position.z);
				Vector3 diff = point - playerPoint;

				float len = diff.magnitude;
				Vector3 d = (1.0f/len)*diff;

				// Cosine of the flat angle to the enemy; a max_cos of 0.5 keeps enemies within 60
				// degrees either side.
				float cos = Vector3.Dot(d, forward);
				if (cos < max_cos)
				{
					continue;
				}

				// Calculate orthagonal distance from the 'line'.
				float dist = (playerPoint + len * forward - point).magnitude;
				float sin = Mathf.Sqrt(1f - cos*cos);

				// At len 10 and 90 degrees off, the enemy is about 14.1 from the point ten units
				// along forward; straight ahead it is 0.
				if (dist < max_dist)
				{
					Target target = new Target();
					target.which = enemyRelevant;
					target.sin = sin;
					target.cos = cos;
					target.distance = len;
					target.aimDist = dist;

					s_targets.Add(target);
				}
			}
		}

		// Keeping the previous target ahead of all others holds the selection on one enemy while
		// it stays valid.
		s_targets.Sort(delegate(Target a, Target b) { 
			if (s_lastTarget.which != null && a.which != b.which)
			{
				if (a.which == s_lastTarget.which)
				{
					return -1;
				}
				if (b.which == s_lastTarget.which)
				{
					return 1;
				}
			}

			if (a.aimDist > b.aimDist)
			{
				return 1;
			}
			else if (a.aimDist < b.aimDist)
			{
				return -1;
			}
			return 0;
		}
		);

		s_targetIsGood = false;
		foreach (var target in s_targets)
		{
			// Only layer 14 blocks the ray; on a hit, the next target in order is tried.
			var mask = 1 << 14;
			var direction = target.which.transform.position - tr.position;
			direction.y += 0.75f;
			var ray = new Ray(tr.position, direction.normalized);
			if (!Physics.Raycast(ray, target.distance, mask))
			{
				if (s_lastTarget.which == target.which)
				{
					// No sample is taken until a position is recorded, so a switch or reset adds
					// no jump.
					if (s_previousPosition != Vector3.zero)
						UpdatePredition(s_lastTarget.which.transform.position - s_previousPosition);
					s_previousPosition = s_lastTarget.which.transform.position;
				}
				else
				{
					s_previousPosition = target.which.transform.position;
				}

				s_lastTarget = target;
				s_targetIsGood = true;
				break;
			}
		}
	}


}
