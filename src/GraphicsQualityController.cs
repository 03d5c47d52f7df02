/*
 * When Run is called, disables each listed object whose cullQuality is above the static
 * GraphicsQualityLevel, and stops emission on any legacy particle emitter it has.
 */
using System;
using UnityEngine;

[Serializable]
public class GraphicsControlledObj
{
	public GameObject obj;
	
	public int cullQuality;
}

public class GraphicsQualityController : MonoBehaviour
{
	public static int MaxLodQuality = 2000;
	
	public static int GraphicsQualityLevel = 2;	
	
	public GraphicsControlledObj[] controlledObjs; 
	
	public void Run()
	{
		int n = 0;
		foreach (GraphicsControlledObj o in controlledObjs)
		{	
			if(o.cullQuality > GraphicsQualityLevel)
			{
				// A null entry is skipped only when it would have been culled.
				if(o.obj == null)	continue;
	
				UnityHelper.SetActive(o.obj, false);
				if (o.obj.particleEmitter != null)
				{
					o.obj.particleEmitter.emit = false;
				}
			}
			++n;
		}
	}
}
