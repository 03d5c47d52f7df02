/*
 * Sums hit damage; the first hit after reset sets the position, later hits move it to the
 * midpoint.
 */
using UnityEngine;

public class DamageAccumulator
{
	public Vector3 worldPosition;
	public int damageAmount;

	public DamageAccumulator()
	{
	}

	public void accumulate( Vector3 position, int damage )
	{
		worldPosition = damageAmount > 0 ? Vector3.Lerp(position, worldPosition, 0.5f) : position;
		damageAmount += damage;
	}

	public void reset()
	{
		damageAmount = 0;
	}
}
