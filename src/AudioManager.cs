using UnityEngine;

namespace MyLife
{
    /// <summary>
    /// UI sounds. There is no audio device: a played sound is only remembered.
    /// </summary>
    public class AudioManager : MonoSingleton<AudioManager>
    {
        /// <summary>
        /// The last sound played while not muted.
        /// </summary>
        public AudioEnum? LastSound { get; private set; }

        public void PlayUISound(AudioEnum sound)
        {
            if (AudioListener.pause)
            {
                return;
            }
            LastSound = sound;
        }
    }
}
