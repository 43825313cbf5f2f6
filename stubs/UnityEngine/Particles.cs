// Stand-in for Unity's particle systems (Unity is not present): holders of their settings and of whether they play; nothing is drawn.
using System;

namespace UnityEngine {
	public sealed class ParticleSystem : Component {
		public float emissionRate = 10f, playbackSpeed = 1f;
		[NonSerialized] bool playing;

		public bool isPlaying { get { return playing; } }
		public void Play() { playing = true; }
		public void Stop() { playing = false; }
		public void Clear() { }
	}

	public sealed class ParticleEmitter : Component {
		public float minEmission, maxEmission;
		public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color, float rotation, float angularVelocity) { }
	}
}
