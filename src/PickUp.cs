using UnityEngine;

/// <summary>
/// An item lying in the level that a player collects by walking into it. It is out in the level
/// while its renderer is enabled; droppers take a pickup whose renderer is off, move it and turn
/// the renderer on. When a player touches it, the player's PickUp message decides: setting
/// didPickup takes the item, which then hides until it is dropped again.
/// </summary>
public class PickUp : MonoBehaviour
{
	/// <summary>
	/// Seconds a dropped pickup takes to slide from StartPos to TargetPos.
	/// </summary>
	private const float InterpolationTime = 1f;

	public PickupType ItemType;
	/// <summary>
	/// For ammo, the WeaponCategory as an int; below 0 the player picks a random category.
	/// </summary>
	public int SubType = -1;
	public int Amount;

	[HideInInspector]
	public bool didPickup;

	/// <summary>
	/// A drop that lands in an unsafe zone slides from StartPos to TargetPos; setting
	/// InterpolationTimer to 0 starts the slide, which ends when the timer reaches
	/// InterpolationTime.
	/// </summary>
	[HideInInspector]
	public Vector3 StartPos;
	[HideInInspector]
	public Vector3 TargetPos;
	[HideInInspector]
	public float InterpolationTimer = InterpolationTime;

	public void Enable(bool enable)
	{
		renderer.enabled = enable;
	}

	void Update()
	{
		if (InterpolationTimer < InterpolationTime && renderer.enabled)
		{
			InterpolationTimer = Mathf.Min(InterpolationTimer + Time.deltaTime, InterpolationTime);
			transform.position = Vector3.Lerp(StartPos, TargetPos, InterpolationTimer / InterpolationTime);
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if (!renderer.enabled || other.gameObject.GetComponent<Dead.Player>() == null)
		{
			return;
		}

		didPickup = false;
		other.gameObject.SendMessage("PickUp", this, SendMessageOptions.DontRequireReceiver);
		if (didPickup)
		{
			Enable(false);
		}
	}
}
