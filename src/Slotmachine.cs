/*
 * Picks at most one reward per gamble from weighted slots. The constructor rescales the slots' own
 * weights in place so that they add up to the clamped rewardChance. gamble then draws a uniform
 * value and subtracts the weights in order, and the first slot that takes it below epsilon wins. A
 * draw that is left over means no reward: the id is -1 and the result false.
 */
using UnityEngine;
using System;

public class SlotMachine
{
    private Slot[] slots;

    public SlotMachine(Slot[] slots_, float rewardChance ){
	        slots = slots_;
        float rewardSum = 0;
        foreach (Slot slot in slots)
            rewardSum += slot.rewardWeight;
        // For example, weights 1 and 3 with rewardChance 0.5 give a sum of 4 / 0.5 = 8, so the
        // weights become 0.125 and 0.375. A draw above 0.5 then wins nothing.
        rewardSum /= Mathf.Clamp01(rewardChance);

        for (int i = 0, ct = slots.Length; i < ct; ++i)
            slots[i].rewardWeight /= rewardSum;
    }

    public bool gamble(out int rewardHash)
    {
        float reward = UnityEngine.Random.value;
		int count = slots.Length;
		int i = 0;
		bool success = false;
		do 
		{
			reward -= slots[i].rewardWeight;
			success = reward < float.Epsilon;
			if(success)
			{
				break;
			}
		}
		while (++i < count);
		rewardHash = success ? slots[i].itemId : -1;
		
		return success;
	}

    public class Slot
    {
        public int itemId;
        public float rewardWeight;
    }
}
