using UnityEngine;

// type of script attached to spawnpoints in the level
// this will allow us more fine grained control for spawning
public class SpawnPoint : MonoBehaviour {
	public enum Behaviour { Normal, Unblind, ClimbDirectly }
	
	/// <summary>
	/// Set per spawn point in the level for finer spawning control.
	/// </summary>
	public GameObject categorySpecific;
	public SpawnPoint.Behaviour behaviour;
	public bool setFacing;
	
	
	// debug
	private void OnDrawGizmosSelected() {
		// Draws the facing direction only when setFacing is on.
		if(!setFacing)
			return;
		Gizmos.color = Color.white;
		Gizmos.DrawLine(transform.position, transform.position + transform.forward * 3);
	}
}
