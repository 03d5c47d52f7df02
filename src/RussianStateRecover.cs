/*
 * Holds the recover animation for 1.5 seconds, then sends the unit to Hide.
 */
using UnityEngine;

public class RussianStateRecover : GenericState<Russian>
{
	private const float RecoveryDuration = 1.5F;

	private float currentDuration;
	
	public void Enter(Russian russian)
	{
		currentDuration = 0.0F;
		russian.PlayAnimation(russian.RecoverAnim.name, AnimationType.CrossFade, 0F);
	}

	public void Update(Russian russian)
	{
		UpdateAI(russian);
	}

	public void Exit(Russian russian)
	{
		
	}

	private void UpdateAI(Russian russian)
	{
		// Time only accumulates while under the limit, so the switch comes on the frame after 1.5
		// s has passed.
		if (currentDuration < RecoveryDuration)
		{
			currentDuration += Time.deltaTime;
		}
		else
		{
			russian.SetAIState(Russian.RussianAIState.Hide);
		}
	}
}
