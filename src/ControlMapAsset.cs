/*
 * ScriptableObject wrapping a ControlMap with pass-through properties; when enabled outside play
 * mode it sorts the analog entries by target axis.
 */
using UnityEngine;

using System;

[Serializable]
public class ControlMapAsset : ScriptableObject {
	public ControlMap data = new ControlMap();
	
	public ControlMap.Analog[] analogInputs { get { return data.analogInputs; } set { data.analogInputs = value; } }

	public ControlMap.Keys keys { get { return data.keys; } set { data.keys = value; } }

	[ExecuteInEditMode]
	public void OnEnable() {
		if (!Application.isPlaying && data.analogInputs != null) {
			Array.Sort(data.analogInputs, (lhs, rhs) => {return lhs.target.CompareTo(rhs.target); } );
		}
	}
}
