/*
 * On OnSignal, spawns a prefab at this transform and stays enabled only if destroy listeners
 * exist, polling each frame until the instance is gone or inactive, then firing onDestroyedSignals
 * once.
 */
using System;
using UnityEngine;

[AddComponentMenu("Scripts/EventSystem/SpawnObject")]
public class SpawnObject : MonoBehaviour
{
	public GameObject objectToSpawn;

	public EventSender onDestroyedSignals;
	
	private GameObject spawned;

	public SpawnObject()
	{
	}
	
	public void Awake()
	{
		// Starts disabled so Update does not poll before anything has been spawned.
		base.enabled = false;
	}
 
	public void OnSignal()
	{
		this.spawned = (UnityEngine.Object.Instantiate(this.objectToSpawn, base.transform.position, base.transform.rotation) as GameObject);
		if (this.onDestroyedSignals.listeners.Length > 0)
		{
			base.enabled = true;
		}
	}
	
	public void Update()
	{
		if (this.spawned == null || !UnityHelper.IsActive(this.spawned))
		{
			this.onDestroyedSignals.Call(this);
			base.enabled = false;
		}
	}
}
