// Stand-in for the Unity engine (UnityEngine): Animation (a clip plays for its length in game time), Animator, AudioSource.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public sealed class AnimationClip : Object
	{
		/// <summary>
		/// Settable in this stub; in Unity AnimationClip.length is read-only.
		/// </summary>
		public float length { get; set; }
	}

	public sealed class AnimationState
	{
		float t, speedValue = 1f, synced;
		bool playing;
		internal AnimationState(string name, AnimationClip clip) { this.name = name; this.clip = clip; }
		public string name { get; private set; }
		public AnimationClip clip { get; private set; }
		public float length { get { return clip.length; } }
		public float speed { get { return speedValue; } set { Sync(); speedValue = value; } }
		public float time { get { Sync(); return t; } set { Sync(); t = value; } }
		public float normalizedTime { get { return length > 0 ? time / length : 0f; } }
		public bool enabled { get { Sync(); return playing; } }

		// Advances the state to the current game time; a played-out clip stops and rewinds.
		void Sync()
		{
			float dt = Time.time - synced;
			synced = Time.time;
			if (!playing) return;
			if (dt > 0f) t += dt * speedValue;
			if (t >= length || t < 0f) Stop();
		}
		internal void Play()
		{
			Sync();
			if (playing) return;
			playing = true;
			if (speedValue < 0f && t <= 0f) t = length;
			Sync();
		}
		internal void Stop() { playing = false; t = 0f; }
	}

	public sealed class Animation : Behaviour
	{
		// Clips by name; replaced on change, never changed in place, so an Instantiate copy may share it.
		Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
		// Playing state per component instance, never shared with a copy.
		static readonly ConditionalWeakTable<Animation, Dictionary<string, AnimationState>> live =
			new ConditionalWeakTable<Animation, Dictionary<string, AnimationState>>();

		public AnimationClip clip { get; set; }
		public AnimationState this[string name] { get { return State(name); } }

		public void AddClip(AnimationClip clip, string newName)
		{
			var d = new Dictionary<string, AnimationClip>(clips);
			d[newName] = clip;
			clips = d;
		}
		public AnimationClip GetClip(string name) { AnimationClip c; return clips.TryGetValue(name, out c) ? c : null; }

		AnimationState State(string name)
		{
			Dictionary<string, AnimationState> d = live.GetOrCreateValue(this);
			AnimationClip c;
			if (name == null || !clips.TryGetValue(name, out c)) return null;
			AnimationState s;
			if (!d.TryGetValue(name, out s) || s.clip != c) d[name] = s = new AnimationState(name, c);
			return s;
		}

		public bool Play()
		{
			if (clip == null) return false;
			string n = clip.name ?? "";
			if (GetClip(n) != clip) AddClip(clip, n);
			return Play(n);
		}
		public bool Play(string animation)
		{
			AnimationState s = State(animation);
			if (s == null) { Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
			foreach (string n in clips.Keys) if (n != animation) State(n).Stop();
			s.Play();
			return true;
		}
		public void Stop() { foreach (string n in clips.Keys) State(n).Stop(); }
		public void Stop(string name) { AnimationState s = State(name); if (s != null) s.Stop(); }
		public bool IsPlaying(string name) { AnimationState s = State(name); return s != null && s.enabled; }
		public bool isPlaying { get { foreach (string n in clips.Keys) if (State(n).enabled) return true; return false; } }
	}

	public class Animator : Behaviour
	{
		// Replaced on change, so an Instantiate copy never shares later changes.
		Dictionary<string, bool> bools = new Dictionary<string, bool>();
		/// <summary>
		/// Any name is stored and read back by GetBool, with false for a name never set; Unity logs
		/// a warning that the parameter does not exist and ignores the call.
		/// </summary>
		public void SetBool(string name, bool value) { var d = new Dictionary<string, bool>(bools); d[name] = value; bools = d; }
		public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }
	}

	public struct AnimatorStateInfo { }

	public abstract class StateMachineBehaviour : Object
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	public sealed class AudioSource : Behaviour
	{
		public bool isPlaying { get; private set; }
		/// <summary>
		/// Only sets a flag: no sound plays, and isPlaying stays true until Stop, whereas Unity
		/// clears it when a non-looping clip ends.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}
}
