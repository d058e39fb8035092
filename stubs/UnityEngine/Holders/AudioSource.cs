// A stand-in for the Unity engine: an audio source holds its settings and whether it plays; no sound is made.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop, mute, playOnAwake = true;

		bool playing;
		float startedAt;

		// The clips are blank: a looping source plays until stopped, a one-shot ends with the frame it started in.
		public bool isPlaying { get { return playing && (loop || Time.realtimeSinceStartup <= startedAt); } }

		public void Play() { playing = true; startedAt = Time.realtimeSinceStartup; }
		public void Stop() { playing = false; }
	}
}
