// Stand-in for the Unity engine's AudioSource and AudioClip: what is playing is kept as data and no
// sound is made.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }

        /// <summary>True from Play of a clip until Stop: clips have no length here.</summary>
        public bool isPlaying { get; private set; }

        /// <summary>The clips played with PlayOneShot, in order, for a host to read.</summary>
        public List<AudioClip> PlayedOneShots { get; } = new List<AudioClip>();

        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { PlayedOneShots.Add(clip); }
    }
}
