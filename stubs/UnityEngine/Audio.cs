// Stand-in for Unity's audio (Unity is not present): nothing is heard; a source plays from Play until its clip's length has passed
// (at its pitch, in real time), or until Stop when it loops.
using System;

namespace UnityEngine {
	public sealed class AudioClip : Object {
		// A placeholder clip lasts one second unless a test sets its length.
		public float length = 1f;
	}

	public sealed class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1f, pitch = 1f;
		public bool loop, playOnAwake = true;
		public float minDistance = 1f, maxDistance = 500f, dopplerLevel = 1f;
		[NonSerialized] bool playing;
		[NonSerialized] float startedAt;

		public bool isPlaying {
			get {
				if (!playing || clip == null) return false;
				return loop || (Time.realtimeSinceStartup - startedAt) * Mathf.Abs(pitch) < clip.length;
			}
		}
		public void Play() { playing = true; startedAt = Time.realtimeSinceStartup; }
		public void Stop() { playing = false; }
	}
}
