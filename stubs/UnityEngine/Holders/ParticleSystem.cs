// A stand-in for the Unity engine: a particle system holds its settings and play state; no particles exist.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public Color startColor = Color.white;
		public float emissionRate = 10f;
		public bool loop = true;
		bool playing = true;

		public void Play() { SetPlaying(true); }
		public void Stop() { SetPlaying(false); }
		public void Clear() { }

		// With no particles simulated, a one-shot system is spent at once; a looping one lives until stopped.
		public bool IsAlive(bool withChildren = true)
		{
			if (playing && loop)
				return true;
			if (withChildren)
				foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
					if (ps.playing && ps.loop)
						return true;
			return false;
		}

		// Play and Stop reach the child systems too, as Unity's do by default.
		void SetPlaying(bool value)
		{
			playing = value;
			foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
				ps.playing = value;
		}
	}
}
