using UnityEngine;

/*
FULL-BODY-HITTING
=================

The hitting is done according to angle as well as the name of the the hitbox.

For instance attacks to the head would look different from attacks from the back.

                    HITS
                    ====
                    [BACK]
        [RIGHT]  [HITBOX]  [LEFT]
                    [FRONT]
*/
[System.Serializable]
public class HitAnimation
{
	public AnimationClip myAnimation; // the animation played when the damage is reveived
	public Transform myArea;
	public string HitboxCompareName = "RandomHitbox";
	public int NameWeigth = 4;
	public AnimDirections fromDirection = AnimDirections.Both;
	public int AngleWeight = 2;

	/// <summary>
	/// Score: NameWeigth when the hitbox name matches, plus AngleWeight when the direction fits.
	/// With the defaults a match from the right side scores 4 + 2 = 6.
	/// </summary>
	public int GetValue(Vector3 direction,string name)
	{
		int value = 0;
		if(HitboxCompareName == name)
		{
			value = NameWeigth;
		}
		
		int angleWeigth = 1;
		if(fromDirection != AnimDirections.Both)
		{
			// Positive local z counts as a hit from the front, anything else as from behind.
			if(direction.z > 0)
				angleWeigth = (fromDirection == AnimDirections.Forward)?1:0;
			else
				angleWeigth = (fromDirection == AnimDirections.Backward)?1:0;
		}
		value += angleWeigth * AngleWeight;
		return value;
	}
}

[System.Serializable]
public class DeathAnim
{
	public AnimationClip animationClip;
	public AnimDirections direction;
	public string HitboxCompareName = "RandomHitbox";
	public float randomPoints;
	public int NameWeight = 30;
	
	/// <summary>
	/// Callers pass the best score so far through lastChance; a true result means this clip
	/// currently has the highest score.
	/// </summary>
	public bool Play(string hitboxName,Vector3 attackDirection, ref float lastChance)
	{
		// are we active to die in this direction
		bool playThis = true;
		if(direction != AnimDirections.Both)
		{
			if(attackDirection.z > 0)
				playThis = direction == AnimDirections.Forward;
			else 
				playThis = direction == AnimDirections.Backward;
		}
		if(!playThis)
			return false;
		
		// A matching hitbox adds NameWeight (30), which beats any random roll below 30.
		float chance = Random.Range(0, randomPoints);
		if(hitboxName == HitboxCompareName)
		{
			chance += NameWeight;	
		}
		if(chance > lastChance)
		{
			lastChance = chance;
			return true;
		}
		return false;
	}
}

public class DamageInfo
{
	public int Amount;
	public string Name;
	public Vector3 ImpactDirection;
	public Vector3 HitPosition;
	public float PushbackForce;
	public bool TargetDied;
	public int Headshots;
	public GameStatistics.Who Who;
	public GameStatistics.With With;
	public Object Sender;
}
