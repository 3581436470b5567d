/*
 * Forwards float values to three exposed parameters of an assigned audio mixer, with one setter
 * for each channel.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

namespace AltaVex.Audio
{
    public class AudioMixerManager : MonoBehaviour
    {
        [SerializeField] private AudioMixer audioMixer;

        public void SetMasterVolume(float volume)
        {
            // The value is passed unchanged, so callers must supply it in the mixer parameter's
            // own units.
            audioMixer.SetFloat("MasterVolume", volume);
        }
        public void SetMusicVolume(float volume)
        {
            audioMixer.SetFloat("MusicVolume", volume);
        }

        public void SetSoundVolume(float volume)
        {
            audioMixer.SetFloat("SoundVolume", volume);
        }
    }
}
