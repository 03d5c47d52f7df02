/*
 * Fires enterSignals when the first non-trigger collider enters and exitSignals when the tracked
 * list empties, keeping enabled in step with occupancy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Scripts/EventSystem/TriggerOnPressence")]
public class TriggerOnPressence : MonoBehaviour
{
	public EventSender enterSignals;

	public EventSender exitSignals;
	
	public List<GameObject> objects;

	public TriggerOnPressence()
	{
	}
	
	public void Awake()
	{
		this.objects = new List<GameObject>();
		base.enabled = false;
	}
	
	public void OnTriggerEnter(Collider other)
	{
		if (other.isTrigger)
		{
			return;
		}
		
		// Checked before adding, so only the change from empty to occupied sends a signal.
		bool flag = this.objects.Count == 0;
		this.objects.Add(other.gameObject);
		if (flag)
		{
			this.enterSignals.Call(this);
			base.enabled = true;
		}
	}
	
	public void OnTriggerExit(Collider other)
	{
		if (other.isTrigger)
		{
			return;
		}
		
		// The list can hold one object twice, for example through two colliders, and Remove drops
		// one copy per exit.
		if (this.objects.Contains(other.gameObject))
		{
			this.objects.Remove(other.gameObject);
		}
		if (this.objects.Count == 0)
		{
			this.exitSignals.Call(this);
			base.enabled = false;
		}
	}
}
