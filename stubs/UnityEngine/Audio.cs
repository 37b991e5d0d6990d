// Stand-in for Unity's audio: AudioClip and AudioSource hold state and play no sound.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		internal AudioClip() { }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}
}
