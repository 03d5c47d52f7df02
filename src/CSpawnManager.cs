using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Picks spawn points, using spawns tied to an enemy category first and generic spawns otherwise.
/// </summary>
public class CSpawnManager{ //Spawn point manager

	SpawnPoint[] genericSpawns;
	Dictionary<GameObject, SpawnPoint[]> categorySpawns;
	SpawnPoint lastSpawnPoint;

	public CSpawnManager()
	{
		Initialize();
	}
	
	//Assign all the generic and category specific spawns
	public void Initialize(){
		
		//Get all the spawn points
		SpawnPoint[] spawns = (SpawnPoint[])Object.FindObjectsOfType(typeof(SpawnPoint));
		// With no spawn points both containers stay null, and getSpawnPoint then returns null.
		if (spawns.Length == 0) return;
		
		//Create dictionary
		categorySpawns = new Dictionary<GameObject, SpawnPoint[]>();
		
		//Recreate the generic spawns array
		genericSpawns = new SpawnPoint[0];
		
		//Assign all spawnpoints to their respective containers
		for (int i = 0; i < spawns.Length; i++){
			SpawnPoint currSpawn = spawns[i];
			
			if (currSpawn.categorySpecific != null){
				//Category specific
				SpawnPoint[] currCatSpawns = null;
				
				if (!categorySpawns.TryGetValue(currSpawn.categorySpecific, out currCatSpawns)){
					//Category does not exist, create new category
					currCatSpawns = new SpawnPoint[]{currSpawn};
					categorySpawns.Add(currSpawn.categorySpecific, currCatSpawns);
				}
				else {
					//Add to existing array
					categorySpawns[currSpawn.categorySpecific] = AddArray(ref currCatSpawns, currSpawn);
				}
				
			}
			else{
				//Generic, add to the generic array
				AddArray(ref genericSpawns, currSpawn);
			}
		}
	}//EndInitialize
	
	//Generic function to add to arrays
	private SpawnPoint[] AddArray(ref SpawnPoint[] target, SpawnPoint append){
		System.Array.Resize(ref target, target.Length+1);
		target [target.Length - 1] = append;
		return target;
	}
	
	//Give us a random new spawnpoint
	public SpawnPoint getSpawnPoint(GameObject group)
	{
		
		if (!group){
			return null;
		}
	
		if ((genericSpawns == null || genericSpawns.Length == 0) &&
			(categorySpawns == null || categorySpawns. Count == 0)){
			return null;
		}

		SpawnPoint[] spawns = null;
		if (!categorySpawns.TryGetValue(group, out spawns))
		{
			//No category specific spawn points exist for this enemy
			//Fallback to generic spawns
			spawns = genericSpawns;
		}
		
		return lastSpawnPoint = GetSpawnPoint(spawns);
	}//EndgetSpawn
	
	/// <summary>
	/// Makes up to Length random picks to avoid repeating the last spawn. With a single entry it
	/// can only return that same point.
	/// </summary>
	private SpawnPoint GetSpawnPoint(SpawnPoint[] spawns){
		SpawnPoint newSpawn = null;
		for (int i = 0; i < spawns.Length; i++){
			newSpawn = spawns[Random.Range(0, spawns.Length)];
			if (newSpawn != lastSpawnPoint)
			{			
				return newSpawn;
			}
		}

		return newSpawn;
	}
}
