/*
 * Plays background music through one persistent, looping AudioSource. Instance returns the cached
 * manager, else one found in the scene, else a new one created on a fresh GameObject. Play does
 * nothing while the BGM preference is not Yes, and does not restart the track already playing.
 */
using UnityEngine;
using App.Model.Data;

namespace App.UI
{
    public class BgmManager : MonoBehaviour
    {
        private static BgmManager sInstance;

        public static BgmManager Instance {
            get {
                if (sInstance != null) {
                    return sInstance;
                }
                sInstance = FindObjectOfType<BgmManager>();
                if (sInstance == null) {
                    var go = new GameObject("BgmManager");
                    sInstance = go.AddComponent<BgmManager>();
                }
                return sInstance;
            }
        }

        private AudioSource audioSource;

        void Awake()
        {
            if (sInstance == null || sInstance == this) {
                sInstance = this;
                DontDestroyOnLoad(this);
                this.audioSource = this.gameObject.AddComponent<AudioSource>();
                this.audioSource.loop = true;
            } else {
                Destroy(this);
                Destroy(this.gameObject);
            }
        }

        public void Play(string fileName)
        {
            if (AppPrefs.GetSoundBGM() != AppPrefs.YesNo.Yes) {
                return;
            }
            if (audioSource.isPlaying && audioSource.clip != null && audioSource.clip.name == fileName) {
                return;
            }
            audioSource.clip = Resources.Load<AudioClip>("Audio/BGM/" + fileName);
            audioSource.Play();
        }

        public void StopImmediately()
        {
            audioSource.Stop();
        }
    }
}
