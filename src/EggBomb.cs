using UnityEngine;
/**
 * This script controls the explodable egg projectile. 
 */
public class EggBomb : MonoBehaviour {

	public float delay;                   // works only with TimerControled. time between enabling the egg and when Explode() is called.
	public GameObject timedEffect;        // the explosion.
	public bool DropsItem;                // if projectile should spawn a pickup
	
	public bool TimerControled;           // will make Explode() happen after "delay" seconds
	
	float currentLifeTime;
	bool hasExploded;

	/// <summary>
	/// Shared by all eggs; SetItemDrops must be called before any egg with DropsItem explodes.
	/// </summary>
	static GameObject[] ItemDropList;     // pickups that can be placed where the egg explodes.
	public static void SetItemDrops(GameObject[] itemDrops)
	{
		ItemDropList = itemDrops;
	}

	private void Start()
	{
		// Detaches from the spawner so the egg moves in world space, then hides it until it is
		// fired.
		if (transform.parent != null)
		{
			transform.parent = null;
		}
		UnityHelper.SetActive(gameObject, false);
	}

	private void OnEnable()
	{
		// OnEnable resets state so one pooled egg can be re-fired many times.
		hasExploded = false;
		currentLifeTime = delay;
	}

	void Update() 
	{
		if (!TimerControled)
		{
			return;
		}
		currentLifeTime -= Time.deltaTime;
		if (currentLifeTime <= 0)
		{
			Explode();
		}
	}

	void ShowEffect(bool active)
	{
		timedEffect.transform.position = transform.position;
		UnityHelper.SetActive(timedEffect, active);
		if (active && DropsItem)
		{
			SpawnItem();
		}
	}

	void Explode()
	{
		// Damage, a player trigger and the timer can all reach this; only the first explodes per
		// activation.
		if (hasExploded)
		{
			return;
		}
		hasExploded = true;
		ShowEffect(true);
		UnityHelper.SetActive(gameObject, false);
	}

	void SpawnItem()
	{
		// Random start, then wraps around the list so every pickup is tried once; places the first
		// hidden one, and places nothing if all are shown.
		int index = UnityEngine.Random.Range(0, ItemDropList.Length);
		for (int i = index; i < ItemDropList.Length + index; ++i)
		{
			int itemIndex = (i % ItemDropList.Length);
			if (!ItemDropList[itemIndex].GetComponent<Renderer>().enabled)
			{
				// Keeps the pickup's own height and moves only x and z to the egg.
				ItemDropList[itemIndex].gameObject.transform.position = new Vector3(transform.position.x, ItemDropList[itemIndex].gameObject.transform.position.y, transform.position.z);
				ItemDropList[itemIndex].GetComponent<Renderer>().enabled = true;
				return;
			}
		}
	}

	void TakeDamage(DamageInfo damageInfo)
	{
		Explode();
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player")
		{
			Explode();
		}
	}
}
