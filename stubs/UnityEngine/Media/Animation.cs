// Stand-in for the Unity engine (UnityEngine): legacy animation (Animation, AnimationState, AnimationClip).
// Plain: poses nothing. States keep the values set on them; a played state counts as playing until its
// clip length has passed (Time.time), or until stopped when it loops.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length { get; set; }
	}

	public class AnimationState
	{
		private float baseTime;
		private float stamp;
		private bool playing;
		private float playSpeed = 1f;

		internal string name;

		public AnimationClip clip { get; internal set; }
		public AnimationBlendMode blendMode { get; set; }
		public float weight { get; set; }
		public int layer { get; set; }
		public WrapMode wrapMode { get; set; }
		public float normalizedSpeed { get; set; }

		public float length
		{
			get { return clip != null ? clip.length : 0f; }
		}

		public bool enabled
		{
			get { return playing; }
			set { baseTime = time; stamp = Time.time; playing = value; }
		}

		public float speed
		{
			get { return playSpeed; }
			set { baseTime = time; stamp = Time.time; playSpeed = value; }
		}

		public float time
		{
			get { return playing ? baseTime + (Time.time - stamp) * playSpeed : baseTime; }
			set { baseTime = value; stamp = Time.time; }
		}

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}

		internal bool IsPlaying
		{
			get
			{
				if (!playing)
				{
					return false;
				}
				if (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever)
				{
					return true;
				}
				float t = time;
				return t >= 0f && t < length;
			}
		}

		/// <summary>
		/// Empty: Unity would limit this state to the given transform and its children, but here
		/// nothing is posed, so the call has no effect.
		/// </summary>
		public void AddMixingTransform(Transform mix)
		{
		}
	}

	public class Animation : Behaviour, IEnumerable
	{
		private readonly List<AnimationState> states = new List<AnimationState>();
		private readonly List<string> queued = new List<string>();

		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;

		// A name that was never added gets a state (and a clip of that name) on first use.
		public AnimationState this[string name]
		{
			// Unity gives null for a name with no state, but this getter never returns null, so a
			// null check by the caller never succeeds.
			get
			{
				AnimationState state = Find(name);
				if (state == null)
				{
					AnimationClip made = new AnimationClip();
					made.name = name;
					state = Add(made, name);
				}
				return state;
			}
		}

		public bool isPlaying
		{
			get
			{
				RunQueue();
				foreach (AnimationState state in states)
				{
					if (state.IsPlaying)
					{
						return true;
					}
				}
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			RunQueue();
			AnimationState state = Find(name);
			return state != null && state.IsPlaying;
		}

		public bool Play()
		{
			if (clip == null)
			{
				return false;
			}
			return Play(clip.name);
		}

		/// <summary>
		/// Always true here, even for a name that was never added; Unity returns false when there
		/// is no such animation.
		/// </summary>
		public bool Play(string animation)
		{
			queued.Clear();
			Start(this[animation]);
			return true;
		}

		public void CrossFade(string animation)
		{
			Play(animation);
		}

		/// <summary>
		/// fadeLength is ignored: the state starts at once at full weight and the others on its
		/// layer stop at once, where Unity fades over fadeLength.
		/// </summary>
		public void CrossFade(string animation, float fadeLength)
		{
			Play(animation);
		}

		public AnimationState PlayQueued(string animation)
		{
			AnimationState state = this[animation];
			queued.Add(animation);
			RunQueue();
			return state;
		}

		/// <summary>
		/// No fade, unlike Unity: this is PlayQueued.
		/// </summary>
		public AnimationState CrossFadeQueued(string animation)
		{
			return PlayQueued(animation);
		}

		public void Stop(string name)
		{
			AnimationState state = Find(name);
			if (state != null)
			{
				state.enabled = false;
				state.time = 0f;
			}
		}

		public void Rewind()
		{
			foreach (AnimationState state in states)
			{
				state.time = 0f;
			}
		}

		public void Rewind(string name)
		{
			AnimationState state = Find(name);
			if (state != null)
			{
				state.time = 0f;
			}
		}

		/// <summary>
		/// Empty: Unity would apply the current states to the object's transforms.
		/// </summary>
		public void Sample()
		{
		}

		/// <summary>
		/// Empty: Unity would keep the playback speeds of the states on that layer in step.
		/// </summary>
		public void SyncLayer(int layer)
		{
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState old = Find(newName);
			if (old != null)
			{
				states.Remove(old);
			}
			Add(clip, newName);
		}

		public void RemoveClip(AnimationClip clip)
		{
			states.RemoveAll(s => s.clip == clip);
		}

		public AnimationClip GetClip(string name)
		{
			AnimationState state = Find(name);
			return state != null ? state.clip : null;
		}

		public IEnumerator GetEnumerator()
		{
			return new List<AnimationState>(states).GetEnumerator();
		}

		private AnimationState Find(string name)
		{
			return states.Find(s => s.name == name);
		}

		private AnimationState Add(AnimationClip clip, string name)
		{
			AnimationState state = new AnimationState();
			state.name = name;
			state.clip = clip;
			states.Add(state);
			return state;
		}

		// Plays a state and stops the others on its layer.
		private void Start(AnimationState state)
		{
			foreach (AnimationState other in states)
			{
				if (other != state && other.layer == state.layer)
				{
					other.enabled = false;
				}
			}
			if (!state.IsPlaying)
			{
				state.time = 0f;
				state.enabled = true;
			}
			state.weight = 1f;
		}

		// A queued state starts once nothing else is playing.
		private void RunQueue()
		{
			while (queued.Count > 0)
			{
				foreach (AnimationState state in states)
				{
					if (state.IsPlaying)
					{
						return;
					}
				}
				AnimationState next = Find(queued[0]);
				queued.RemoveAt(0);
				if (next != null)
				{
					Start(next);
				}
			}
		}
	}
}
