/*
 * Each ItemPrefab keeps a shared static pool of ItemSpawn instances for its spawnObj. On Awake it
 * grows that pool to at least ItemSpawnQueueSize, using Network.Instantiate when connected and
 * Instantiate otherwise. GetProjectile hands out the first pooled entry whose object is inactive,
 * so spawns are reused instead of created per use. A static count of live ItemPrefab components
 * clears the pool dictionary when the last one is destroyed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ItemPrefab : MonoBehaviour
{
	public ItemStats Stats = null;
  public UpgradeAsset buffAsset = null;
  public Animation itemAnimations = null;
	public float animationDelay;
	public float spawnDelay;
	public ItemSpawn spawnObj;
	public int ItemSpawnQueueSize;
	public UITexture icon = null;
	public AudioClip sndUse;
	
	/// <summary>
	/// Keyed by the spawn prefab, so every ItemPrefab with the same spawnObj shares one pool.
	/// </summary>
	private static Dictionary<ItemSpawn, ItemSpawn[]> spawns = new Dictionary<ItemSpawn, ItemSpawn[]>();

	private static int liveItems = 0;

	void Awake()
	{
		liveItems++;
		// The counter is incremented before this early return, so items without a pool still
		// balance the decrement in OnDestroy.
		if (spawnObj == null || ItemSpawnQueueSize == 0) return;
		
		ItemSpawn[] queue;
		GameObject instance;
		
		if (spawns.TryGetValue(spawnObj, out queue))
		{
			// The pool only grows: with 5 entries and a size of 8, three instances fill indices 5
			// to 7; a larger pool is left as it is.
			if (queue.Length < ItemSpawnQueueSize)
			{
				int start = queue.Length;
				int count = ItemSpawnQueueSize - start;
				Array.Resize(ref queue, queue.Length + count);
				for (int i = 0; i < count; i++)
				{
          if (ConnectionController.IsConnected)
          {
						instance = Network.Instantiate(spawnObj.gameObject, spawnObj.gameObject.transform.position, spawnObj.gameObject.transform.rotation, 0) as GameObject;
					}
					else
					{
						instance = Instantiate(spawnObj.gameObject) as GameObject;
					}
					if (instance == null) return;
					queue[start + i] = instance.GetComponent<ItemSpawn>();
				}
				spawns[spawnObj] = queue;
			}
		}
		else
		{
			queue = new ItemSpawn[ItemSpawnQueueSize];
			for (int i = 0; i < ItemSpawnQueueSize; i++)
			{
        if (ConnectionController.IsConnected)
        {
					instance = Network.Instantiate(spawnObj.gameObject, spawnObj.gameObject.transform.position, spawnObj.gameObject.transform.rotation, 0) as GameObject;
				}
				else
				{
					instance = Instantiate(spawnObj.gameObject) as GameObject;
				}
				if (instance == null) return;
				queue[i] = instance.GetComponent<ItemSpawn>();
			}
			spawns.Add(spawnObj, queue);
		}
	}

	void OnDestroy()
	{
		// Clamping to zero keeps the count from drifting negative if destroys outnumber awakes.
		if (--liveItems <= 0)
		{
			liveItems = 0;
			DestroyProjectiles();
		}
	}

	/// <summary>
	/// Returns null when the prefab has no pool or every entry is active, so callers must handle
	/// null.
	/// </summary>
	public static ItemSpawn GetProjectile(ItemSpawn prefab)
	{
		ItemSpawn[] queue;
		if (spawns.TryGetValue(prefab, out queue))
		{
			foreach (var proj in queue)
			{
				if (!UnityHelper.IsActive(proj.gameObject)) return proj;
			}
		}
		return null;
	}

	public static void DestroyProjectiles()
	{
		spawns.Clear();
	}
}
