// Part of the outside SDK stand-ins: runs their answers in the frame loop (next Update) instead of at
// once, as the SDKs answer later than the call. A hidden object that survives scene loads does it.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class PluginCallbacks : MonoBehaviour
{
	private static PluginCallbacks runner;
	private static readonly List<Action> queued = new List<Action>();

	internal static void NextFrame(Action action)
	{
		if (runner == null)
		{
			// A runner destroyed with everything else (EngineLoop.Reset) leaves nothing to answer.
			queued.Clear();
			GameObject go = new GameObject("PluginCallbacks");
			DontDestroyOnLoad(go);
			runner = go.AddComponent<PluginCallbacks>();
		}
		queued.Add(action);
	}

	void Update()
	{
		Action[] due = queued.ToArray();
		queued.Clear();
		foreach (Action action in due)
		{
			action();
		}
	}
}
