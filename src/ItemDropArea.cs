using UnityEngine;
/**
 * This script can be added to any object with a collider (trigger or not) to activate or deactive itemdrop on enemies. 
 * 
 * DropInside will cause enemies that enter the collider area to drop items, while DropOutside will only drop items
 * on enemies that are outside of the collider area.
 */
[RequireComponent(typeof(Collider))]
public class ItemDropArea : MonoBehaviour
{
	public Mechanic mechanic;

	public enum Mechanic
	{
		DropInside,
		DropOutside
	};

	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Enemy")
		{
			// Entering sets drop on for DropInside and off for DropOutside.
			other.gameObject.SendMessage("SetDropEnabled", mechanic == Mechanic.DropInside, SendMessageOptions.DontRequireReceiver);
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (other.tag == "Enemy")
		{
			// Leaving does the opposite, so the flag tracks whether the enemy is currently inside.
			other.gameObject.SendMessage("SetDropEnabled", mechanic == Mechanic.DropOutside, SendMessageOptions.DontRequireReceiver);
		}
	}
}
