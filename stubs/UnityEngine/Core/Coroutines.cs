// Stand-in for the Unity engine (UnityEngine): coroutines and what they wait for. Plain: the frame loop
// resumes each coroutine when its wait is over (null or a number: next frame; WaitForSeconds: scaled
// time; a nested IEnumerator or Coroutine: until it ends; any YieldInstruction: while KeepWaiting).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
		internal virtual bool KeepWaiting { get { return false; } }
	}

	public class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame : YieldInstruction
	{
	}

	public class WaitForFixedUpdate : YieldInstruction
	{
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		/// <summary>
		/// Only 0 or 1 in this stub, set to 1 when the requested level finishes loading; Unity also
		/// reports values in between while it loads.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }

		internal override bool KeepWaiting { get { return !isDone; } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitFor;
		internal int frame;
		internal int phase;
		internal double resumeAt;
		internal bool done;

		internal override bool KeepWaiting { get { return !done; } }
	}

	internal static class Scheduler
	{
		internal enum Phase
		{
			AfterFixedUpdate,
			AfterUpdate,
			EndOfFrame
		}

		internal static readonly List<Coroutine> running = new List<Coroutine>();
		// Counts the resume phases, so a coroutine is never resumed in the phase it yielded in.
		private static int phase;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			if (!EngineLoop.IsLive(owner))
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.gameObject.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine();
			co.owner = owner;
			co.stack.Push(routine);
			running.Add(co);
			Advance(co);
			return co;
		}

		internal static void Stop(Coroutine co)
		{
			co.done = true;
			running.Remove(co);
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine co in running.ToArray())
				if ((object)co.owner == (object)owner)
					Stop(co);
		}

		internal static void Clear()
		{
			running.Clear();
			phase = 0;
		}

		// Runs the coroutine up to its next wait.
		private static void Advance(Coroutine co)
		{
			while (!co.done)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Stop(co);
					return;
				}
				if (co.done)
					return;
				if (!more)
				{
					co.stack.Pop();
					if (co.stack.Count == 0)
					{
						Stop(co);
						return;
					}
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator)
				{
					co.stack.Push((IEnumerator)current);
					continue;
				}
				co.waitFor = current;
				co.frame = Time.frameCount;
				co.phase = phase;
				if (current is WaitForSeconds)
					co.resumeAt = Time.timeNow + ((WaitForSeconds)current).seconds;
				return;
			}
		}

		internal static void Resume(Phase now)
		{
			phase++;
			foreach (Coroutine co in running.ToArray())
			{
				if (co.done || co.phase >= phase)
					continue;
				if (!EngineLoop.IsLive(co.owner))
				{
					Stop(co);
					continue;
				}
				if (IsOver(co, now))
					Advance(co);
			}
		}

		private static bool IsOver(Coroutine co, Phase now)
		{
			object wait = co.waitFor;
			if (wait is WaitForFixedUpdate)
				return now == Phase.AfterFixedUpdate;
			if (wait is WaitForEndOfFrame)
				return now == Phase.EndOfFrame;
			if (now != Phase.AfterUpdate || co.frame >= Time.frameCount)
				return false;
			if (wait is WaitForSeconds)
				return Time.timeNow + 1e-6 >= co.resumeAt;
			if (wait is YieldInstruction)
				return !((YieldInstruction)wait).KeepWaiting;
			return true;
		}
	}
}
