// Stand-in for Unity: audio. Nothing is heard; a playing source stays playing until its clip's
// length has passed on the frame clock (Host.FrameStep a frame, held while AudioListener.pause).
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		// A placeholder clip is one second long.
		public float length { get; set; } = 1f;
	}

	public static class AudioListener
	{
		public static bool pause { get; set; }
	}

	public class AudioSource : Behaviour
	{
		// Every clip asked for, by name, in order: what a child would have heard.
		public static readonly List<string> requests = new List<string>();

		bool playing, paused;
		float startedAt, startOffset, oneShotUntil;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1;
		public float spread { get; set; }
		public bool loop { get; set; }

		float Elapsed { get { return startOffset + (Host.audioTime - startedAt); } }

		public bool isPlaying
		{
			get
			{
				if (Host.audioTime < oneShotUntil) return true;
				if (!playing || paused || clip == null) return false;
				if (Host.audioTime < startedAt) return true;
				if (!loop && Elapsed >= clip.length) { playing = false; startOffset = 0; }
				return playing;
			}
		}

		public float time
		{
			get { return playing && !paused && clip != null ? (isPlaying ? Elapsed % clip.length : 0) : startOffset; }
			set { startOffset = value; startedAt = Host.audioTime; }
		}

		public void Play() { PlayDelayed(0); }

		public void PlayDelayed(float delay)
		{
			if (clip != null) requests.Add(clip.name);
			float offset = paused ? time : startOffset;
			playing = true; paused = false;
			startedAt = Host.audioTime + delay;
			startOffset = offset;
		}

		public void PlayOneShot(AudioClip clip, float volumeScale = 1)
		{
			if (clip == null) return;
			requests.Add(clip.name);
			oneShotUntil = System.Math.Max(oneShotUntil, Host.audioTime + clip.length);
		}

		public void Pause() { if (isPlaying) { startOffset = Elapsed; paused = true; } }
		public void Stop() { playing = paused = false; startOffset = 0; }
	}
}
