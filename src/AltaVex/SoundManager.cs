/*
 * Singleton audio helper that plays each clip on a fresh AudioSource cloned from a prefab at a
 * world position. The clone is destroyed after the clip's length. PlayRandomSound picks one clip
 * from an array and plays it the same way.
 */
using UnityEngine;
using UnityEngine.Pool;

namespace AltaVex {
    public class SoundManager : MonoBehaviour {
        [SerializeField] private AudioSource soundPrefab;
        SoundManager instance;

        public static SoundManager Instance { get; private set; }


        private void Awake() {
            // A later instance destroys its own component and keeps the first one as Instance.
            if (Instance != null && Instance != this) {
                Destroy(this);
            } else {
                Instance = this;
            }
        }

        public void PlaySound(AudioClip audioClip ,Vector3 spawnPosition, float volume) {
            AudioSource audioSource = Instantiate(soundPrefab, spawnPosition, Quaternion.identity);

            audioSource.clip = audioClip;
            audioSource.volume = volume;
            audioSource.Play();

            // The delay equals the clip's length in seconds.
            float destroyTime = audioSource.clip.length;
            Destroy(audioSource.gameObject, destroyTime);
        }

        public void PlayRandomSound(AudioClip[] audioClips, Vector3 spawnPosition, float volume) {
            // The integer overload of Random.Range excludes its maximum, so the index falls in 0
            // to Length - 1. An empty array yields 0, and the lookup throws.
            int index = Random.Range(0, audioClips.Length);
            PlaySound(audioClips[index], spawnPosition, volume);
        }

    }

}
