/*
 * Builds a shuffled list of enemy types for one wave, where each Spawn entry's percentage sets its
 * share of the Count slots, and then hands them out one at a time. Initialize must run before
 * GetNextEnemy. Until then spawnTypes is unset and GetNextEnemy returns null.
 */
using UnityEngine;

[System.Serializable]
public class Spawn{
	public GameObject type;
	public int percentage;
}

[System.Serializable]
public class CWave{ 
	
	
	public Spawn[] spawns;
	public int Count = 20;
    public eWaveType waveType;
    public EventSender OnWaveStartedNotifier;	
		
	//Temp variables
	GameObject[] spawnTypes;
	int internalCounter = 0;
	
	
    //Initialize the wave set
    public void Initialize()
    {
        if (spawns == null)
        {
            return;
        }

        if (spawns.Length == 0)
        {
            return;
        }

        float totalPercentage = 0;
        foreach (Spawn spawn in spawns)
        {
            totalPercentage += spawn.percentage;
        }


        if (totalPercentage <= 0 || Count <= 0)
        {
            return;
        }

        System.Collections.Generic.List<int> freeSlots = new System.Collections.Generic.List<int>();
        for (int i = 0; i < Count; i++)
            freeSlots.Add(i);

        spawnTypes = new GameObject[Count];
        for (int i = 0; i < spawns.Length && freeSlots.Count > 0; i++)
        {
            float spawnPercentage = spawns[i].percentage;
            // Shares are rounded up. For example, with Count 20 and percentages 30 and 70, the
            // counts are ceil(6)=6 and ceil(14)=14. When rounding asks for more slots than remain,
            // the freeSlots checks stop the filling, so later entries can get fewer slots.
            int spawnCount = (int)Mathf.Ceil(Count * (spawnPercentage / totalPercentage));
            GameObject enemyType = spawns[i].type;

            for (int s = 0; s < spawnCount && freeSlots.Count > 0; s++)
            {
                int rndSlotIdx = UnityEngine.Random.Range(0, freeSlots.Count);
                spawnTypes[freeSlots[rndSlotIdx]] = enemyType;
                freeSlots.RemoveAt(rndSlotIdx);
            }
        }
	}
	
	public GameObject GetNextEnemy()
	{
        if (spawnTypes == null || spawnTypes.Length == 0){
            return null;
        }
        
        // The counter is advanced before the read, so the first call returns slot 1 and slot 0
        // comes last. With Count 3 the order is slots 1, 2, 0, 1 and so on.
        internalCounter = (++internalCounter) % Count;
        return spawnTypes[internalCounter];
	}
}
