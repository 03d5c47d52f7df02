// Stand-in for the Unity engine (UnityEngine): particles. Plain: no particles are made or drawn, so a
// particle system is never playing.

namespace UnityEngine
{
	public class ParticleEmitter : Component
	{
		public bool emit { get; set; } = true;

		public void Emit()
		{
		}
	}

	public class ParticleRenderer : Renderer
	{
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying
		{
			get { return false; }
		}

		public void Play()
		{
		}
	}
}
