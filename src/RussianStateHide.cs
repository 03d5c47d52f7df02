/*
 * Vanishes the Russian in smoke. Halfway through the one second effect, the model is hidden and
 * moved far off the map. When the effect ends, the unit goes to Appear, or to Dancers once enough
 * hides are counted.
 */
using UnityEngine;

public class RussianStateHide : GenericState<Russian>
{
	private const float HideEffectDuration = 1F;
	private const float HideDowntime = 0F;
	private int hideCounter;
	private int hideComparision;
	private float hideTimer;

	private Vector3 offMapPosition = new Vector3(-10000F, -10000F, -10000F);

	public RussianStateHide()
	{
		hideCounter = 0;
	}

	public void Enter(Russian russian)
	{
		russian.PlayAnimation(russian.HideAnim.name, AnimationType.CrossFade, 0F);
		russian.DoSmokeEffect(true, russian.transform.position);
		russian.PlaySoundEffect(russian.SndSmokeScreen, SoundTypes.SmokeScreen, false);
		hideTimer = 0F;
		hideCounter++;
		// The goal is rolled again on each entry, from 1 to 3. With the counter at 2 and a roll of
		// 2, this hide leads to Dancers and resets the counter.
		hideComparision = Random.Range(1, 4);
	}

	private void HideModel(Russian unit)
	{
		unit.SetModelVisiblity(false);		
		unit.dissapearPosition = unit.transform.position;
		unit.transform.position = offMapPosition;
	}

	public void Update(Russian russian)
	{
		UpdateAI(russian);
	}

	public void Exit(Russian russian)
	{
		russian.DoSmokeEffect(false, russian.transform.position);
	}

	private void UpdateAI(Russian russian)
	{
		if (hideTimer < HideEffectDuration)
		{
			hideTimer += Time.deltaTime;
			// The model is moved off the map halfway through the smoke effect, and only while it
			// is still on the map.
			if (hideTimer > HideEffectDuration * 0.5F && russian.transform.position != offMapPosition)
			{
				HideModel(russian);
			}
		}
		else if (hideCounter < hideComparision)
		{
			russian.SetAIState(Russian.RussianAIState.Appear);
		}
		else
		{
			hideCounter = 0;
			russian.SetAIState(Russian.RussianAIState.Dancers);
		}
	}
}
