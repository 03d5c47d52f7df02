/*
 * Static clock that owns Time.timeScale, combining a pause flag with an active scale that is set
 * directly or driven by a slow-motion coroutine, and writing the result through ApplyTimeScale.
 * Slow motion runs on a caller's MonoBehaviour, samples a curve over real time and restores scale
 * 1 when it ends. It also tracks real elapsed time that leaves out paused spans, which needs Start
 * called first.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public abstract class GameTime
{
    private const float DefaultTimeScale = 1f;
    private const float PausedTimeScale = 0f;
	private const float MaxSlowmotionDuration = 10f;
	
	private static float activeTimeScale = DefaultTimeScale;
	private static bool isGameTimePaused = false;

	private static float lastTimeStamp;
	private static float lastRealTime;
	private static float elapsedRealTime;

	private static float slowmotionActiveDuration = 0.0f;
	private static float slowmotionMaxDuration = 1.0f;
	private static Coroutine slowmotionRutine = null;
	private static MonoBehaviour slowmotionSender = null;
	private static AnimationCurve slowmotionCurve = new AnimationCurve();
	
    public static void SetTimeScale(float timeScale)
	{
		activeTimeScale = timeScale;
	}

	public static void SetSlowmotionCurve(AnimationCurve curve)
	{
		slowmotionCurve = curve;
	}

	/// <summary>
	/// While a run is active, a duration no longer than the current max extends it by half, capped
	/// at 10 s (max 2, new 1 gives 2.5); a longer one replaces it. After a run ends, both max and
	/// progress reset. A coroutine starts only if none exists or its host is gone or inactive.
	/// </summary>
	public static void StartSlowmotion(MonoBehaviour sender, float duration)
	{
		if(slowmotionActiveDuration < slowmotionMaxDuration)
		{
			if(duration <= slowmotionMaxDuration)
			{
				slowmotionMaxDuration += duration * 0.5f;
				slowmotionMaxDuration = Mathf.Min(MaxSlowmotionDuration, slowmotionMaxDuration);
			}
			else
			{
				slowmotionMaxDuration = duration;
			}
		}
		else
		{
			slowmotionMaxDuration = duration;
			slowmotionActiveDuration = 0.0f;
		}

		if(slowmotionRutine == null || slowmotionSender == null || !slowmotionSender.gameObject.activeInHierarchy)
		{
			lastTimeStamp = Time.realtimeSinceStartup;
			slowmotionSender = sender;
			slowmotionRutine = sender.StartCoroutine(UpdateSlowmotion());
		}
	}

	/// <summary>
	/// Progress uses realtimeSinceStartup, so the curve plays at real speed whatever scale it sets;
	/// refreshing lastTimeStamp each step drops paused time.
	/// </summary>
	private static IEnumerator UpdateSlowmotion()
	{
		while(slowmotionActiveDuration < slowmotionMaxDuration)
		{
			
			if(!isGameTimePaused)
			{
				slowmotionActiveDuration += Time.realtimeSinceStartup - lastTimeStamp;

				float slowmotionPercentage = slowmotionActiveDuration / slowmotionMaxDuration;
				activeTimeScale = slowmotionCurve.Evaluate(Mathf.Min(1.0f, slowmotionPercentage));

				ApplyTimeScale();
			}
			lastTimeStamp = Time.realtimeSinceStartup;
			yield return new WaitForFixedUpdate();
		}
		activeTimeScale = 1;
		ApplyTimeScale();
		slowmotionRutine = null;
		yield return false;
	}


	private static void ApplyTimeScale()
	{
		Time.timeScale = isGameTimePaused ? 0 : activeTimeScale;
	}
	
	public static void Start()
	{
		elapsedRealTime = 0f;
		lastRealTime = Time.realtimeSinceStartup;
	}
	
	/// <summary>
	/// While paused, only the banked total is returned, with no live span added.
	/// </summary>
	public static float ElapsedRealTime()
	{
		return elapsedRealTime + (isGameTimePaused ? 0f : Time.realtimeSinceStartup - lastRealTime);
	}




	/// <summary>
	/// Averages scaled and unscaled delta: at scale 0.5 a 0.01 s frame gives (0.01 + 0.02) / 2 =
	/// 0.015.
	/// </summary>
	public static float PlayerDeltaTime()
	{
		float slomoImmunity = Time.timeScale > 0f ? Time.deltaTime * (1 / Time.timeScale) : 0f;//Roughly equals to reverting Time.timeScale modifications
		return (Time.deltaTime + slomoImmunity) * 0.5f;
	}
	
    public static bool IsPaused()
	{
		return isGameTimePaused;
	}
	
	/// <summary>
	/// Banking and re-stamping happen only on a real change, so repeated calls don't double-count;
	/// modifyTime false leaves Time.timeScale alone.
	/// </summary>
	public static void SetPaused(bool pause, bool modifyTime = true)
	{
		if (pause != isGameTimePaused)
		{
			if (pause)
			{
				elapsedRealTime += Time.realtimeSinceStartup - lastRealTime;
			}
			else
			{
				lastRealTime = Time.realtimeSinceStartup;
			}
		}
		
        isGameTimePaused = pause;
		
        if (modifyTime)
        {
            ApplyTimeScale();
        }
    }
}
