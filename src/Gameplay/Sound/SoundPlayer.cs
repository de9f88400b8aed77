using UnityEngine;

namespace H.Games.BBQCoaster.Scripts.Gameplay.Sound
{
    /// <summary>
    /// Plays each sound type's next clip through one audio source; a type with no entry, or with no
    /// clip, plays nothing.
    /// </summary>
    public class SoundPlayer : MonoBehaviour
    {
        [SerializeField] private SoundData[] sounds;
        [SerializeField] private AudioSource audioSource;

        public void PlaySound(SoundData.SoundTypeEnum type)
        {
            Play(type, null);
        }

        public void PlayPitchedSound(SoundData.SoundTypeEnum type, float pitch)
        {
            Play(type, pitch);
        }

        /// <summary>
        /// Without a given pitch the sound's own pitch order supplies it.
        /// </summary>
        private void Play(SoundData.SoundTypeEnum type, float? pitch)
        {
            foreach (var sound in sounds)
            {
                if (sound.Type == type)
                {
                    var clip = sound.GetNextClip();
                    if (clip != null)
                    {
                        audioSource.pitch = pitch ?? sound.GetNextPitch();
                        audioSource.PlayOneShot(clip, sound.Volume);
                    }

                    return;
                }
            }
        }
    }
}
