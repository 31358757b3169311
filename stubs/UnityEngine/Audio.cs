// Stand-in for Unity's audio: clips are blank placeholders and nothing is heard; a source keeps what the scripts
// set (clip, volume, pitch, loop, mute, playing) and the clip it last played as a one-shot.
namespace UnityEngine
{
	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool isPlaying { get; private set; }
		/// <summary>Not Unity: the clip last handed to PlayOneShot.</summary>
		public AudioClip LastOneShot { get; private set; }

		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip, float volumeScale) { LastOneShot = clip; }
	}
}
