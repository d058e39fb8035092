// A stand-in for the Unity engine: legacy Animation with named clips, states on the frame clock and events by name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public sealed class AnimationEvent
	{
		public float time;
		public string functionName = "";
		public string stringParameter = "";
	}

	public sealed class AnimationClip : Object
	{
		internal List<AnimationEvent> events = new List<AnimationEvent>();

		/// <summary>
		/// Settable here; in Unity a clip's length is read-only.
		/// </summary>
		public float length { get; set; }
		public WrapMode wrapMode { get; set; }

		public void AddEvent(AnimationEvent evt) => events.Add(evt);
	}

	[Serializable]
	public sealed class AnimationState
	{
		internal string name;
		internal AnimationClip clip;
		internal bool playing, ended;
		float timeField;

		public float speed = 1f;
		public float length => clip.length;

		public float time
		{
			get { return timeField; }
			set { timeField = value; ended = false; }
		}

		public float normalizedTime
		{
			get { return clip.length > 0f ? timeField / clip.length : 0f; }
			set { time = value * clip.length; }
		}

		// Once and Clamp stop at the end (time stays there); Loop, PingPong and ClampForever play on, time growing.
		internal void Advance(float dt, GameObject go)
		{
			float len = clip.length, prev = timeField, next = prev + dt * speed;
			bool stops = clip.wrapMode == WrapMode.Default || clip.wrapMode == WrapMode.Once;
			bool repeats = clip.wrapMode == WrapMode.Loop || clip.wrapMode == WrapMode.PingPong;
			if (stops && next >= len)
				next = len;
			if (next > prev)
			{
				// Events fire again only on the passes of a repeating clip; a clamped one holds its last pose.
				int k0 = len > 0f && repeats ? (int)Math.Floor(prev / len) : 0, k1 = len > 0f && repeats ? (int)Math.Floor(next / len) : 0;
				for (int k = k0; k <= k1; k++)
					foreach (AnimationEvent e in clip.events.ToArray())
					{
						float t = k * len + e.time;
						if ((t > prev || t == 0f && prev == 0f) && t <= next)
							EngineHost.Send(go, e.functionName, e.stringParameter);
					}
			}
			timeField = next;
			if (stops && next >= len && dt * speed > 0f)
			{
				playing = false;
				ended = true;
			}
		}
	}

	public sealed class Animation : Behaviour
	{
		List<AnimationState> states = new List<AnimationState>();
		List<AnimationState> queued = new List<AnimationState>();

		public AnimationClip clip;

		public void AddClip(AnimationClip clip, string newName)
		{
			if (string.IsNullOrEmpty(clip.name))
				clip.name = newName;
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState { name = newName, clip = clip });
			if (this.clip == null)
				this.clip = clip;
		}

		// The default clip has a state of its own name even when it was only assigned.
		public AnimationState this[string name]
		{
			get
			{
				AnimationState st = states.Find(s => s.name == name);
				if (st == null && clip != null && clip.name == name)
					states.Add(st = new AnimationState { name = name, clip = clip });
				return st;
			}
		}

		public bool isPlaying => states.Exists(s => s.playing);

		public bool IsPlaying(string name) => this[name] != null && this[name].playing;

		public bool Play() => clip != null && Play(clip.name);

		public bool Play(string animation)
		{
			AnimationState st = this[animation];
			if (st == null)
				return false;
			foreach (AnimationState s in states)
				if (s != st)
					s.playing = false;
			if (!st.playing && st.ended)
				st.time = 0f;
			st.playing = true;
			return true;
		}

		public AnimationState PlayQueued(string animation)
		{
			AnimationState st = this[animation];
			if (st != null && !isPlaying)
				Play(animation);
			else if (st != null)
				queued.Add(st);
			return st;
		}

		public void Stop()
		{
			queued.Clear();
			foreach (AnimationState s in states)
			{
				s.playing = false;
				s.time = 0f;
			}
		}

		public void Rewind()
		{
			foreach (AnimationState s in states)
				s.time = 0f;
		}

		/// <summary>
		/// Does nothing here, while Unity's Sample poses the object once from the current animation
		/// states without advancing them.
		/// </summary>
		public void Sample() { }

		internal static void StepAll(float dt)
		{
			foreach (Animation a in EngineHost.animations.ToArray())
			{
				if (a.destroyed || !a.enabledField || !a.gameObject.activeInHierarchy)
					continue;
				foreach (AnimationState s in a.states.ToArray())
					if (s.playing)
						s.Advance(dt, a.gameObject);
				if (!a.isPlaying && a.queued.Count > 0)
				{
					AnimationState next = a.queued[0];
					a.queued.RemoveAt(0);
					next.time = 0f;
					a.Play(next.name);
				}
			}
		}
	}
}
