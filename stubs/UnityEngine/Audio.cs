// Stand-in for the engine (Unity's API): audio sources keep their play state on engine time; no
// sound is made.
using System;

namespace UnityEngine {
	public class AudioClip : Object {
		public float length { get; private set; }

		/// <summary>
		/// A silent clip of lengthSamples / frequency seconds.
		/// </summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop;
		public bool playOnAwake = true;
		float sourceVolume = 1f;
		float playEnd;
		float oneShotEnd;

		public float volume {
			get { return sourceVolume; }
			set { sourceVolume = Math.Clamp(value, 0f, 1f); }
		}

		/// <summary>
		/// True until stopped or until the clip's length of engine time has passed; a loop plays on.
		/// </summary>
		public bool isPlaying {
			get { return Time.time < playEnd || Time.time < oneShotEnd; }
		}

		public void Play() {
			playEnd = clip == null ? 0 : loop ? float.MaxValue : Time.time + clip.length;
		}

		public void Stop() {
			playEnd = 0;
			oneShotEnd = 0;
		}

		public void PlayOneShot(AudioClip clip, float volumeScale) {
			oneShotEnd = Math.Max(oneShotEnd, Time.time + clip.length);
		}
	}
}
