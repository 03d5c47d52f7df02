/*
 * Keeps the last smoothCount values in a ring buffer and averages them. The sum is always divided
 * by smoothCount, so until the buffer fills, zeros pull the average down: with 3 slots, one value
 * of 6 averages 2.
 */
using UnityEngine;

public class SmoothedVal {
	
	private int valCounter = 0 ;
	private int smoothCount = 3;
	private float[] smoothValues;
	
	
	public SmoothedVal(int smoothCount = 3)
	{
		this.smoothCount = smoothCount;
	}
	
	public void Reset()
	{
		smoothValues = new float[smoothCount];
	}
	
	public void UpdateSmoothValue( float val )
	{
		if (smoothValues == null) {
			smoothValues = new float[smoothCount];
		}
		
		smoothValues[valCounter] = val;
		
		valCounter++;
		valCounter %= smoothCount;
	}
	
	public float GetSmoothValue()
	{
		float value = 0.0f;
		foreach (float val in smoothValues) {
			value += val;
		}
		
		return value /(float)smoothCount; 
	}
	
	
	
}
