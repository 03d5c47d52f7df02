using UnityEngine;

public class PlayerItem
{
	public ItemStats Stats;
	public int id;
	public int count;
	public ItemPrefab prefab;
	
	/// <summary>
	/// Copies the prefab's stats, faces it the player's way and ends with the item hidden. A remote
	/// player's copy stays unparented and keeps only its root, while the local player's copy rides
	/// on the main camera at its origin.
	/// </summary>
	public PlayerItem(int id, int count, ItemPrefab prefab, Dead.Player player)
	{
		this.id = id;
		this.count = count;
		this.prefab = prefab;
		this.Stats = prefab.Stats;
		this.prefab.gameObject.transform.rotation = player.transform.rotation;
		
		// If we're online and this is not our weapon
		if ( ConnectionController.IsConnected && !player.networkView.isMine )
		{
			// Hide the item's child objects
			for ( int i = 0; i < this.prefab.gameObject.transform.childCount; i++ )
				this.prefab.gameObject.transform.GetChild(i).gameObject.SetActive(false);
		}
		else
		{
			// Otherwise, attach it to the player
			this.prefab.gameObject.transform.parent = player.MainCamera.transform;
		}
		
		// Set the item's local position
		this.prefab.gameObject.transform.localPosition = Vector3.zero;
		
		// Turn the weapon off
		this.SetActive(false);
	}
	
	public Animation animation			{ get { return this.prefab.itemAnimations;	} }
	public ItemSpawn spawn				{ get { return this.prefab.spawnObj;		} }
	public UITexture icon				{ get { return this.prefab.icon;			} }
	public AudioClip sndUse				{ get { return this.prefab.sndUse;			} }
	public float spawnDelay				{ get { return this.prefab.spawnDelay;		} }
	public float animationDelay			{ get { return this.prefab.animationDelay;	} }
	
	/// <summary>
	/// Only the animation object is switched, so an item without animations stays as it is.
	/// </summary>
	public void SetActive(bool active)
	{
		if(this.animation != null)
			UnityHelper.SetActive(this.animation.gameObject, active);
	}
}
