/*
 * Plays sound effects through one persistent AudioSource, loading every clip under
 * Resources/Audio/SE once into a dictionary keyed by clip name. Instance returns the cached
 * manager, else one found in the scene, else a new one created on a fresh GameObject. Play skips
 * silently when the SE preference is not Yes.
 */
using App.Extensions;
using UnityEngine;
using System.Collections.Generic;

namespace App.Model
{
    public class SEManager : MonoBehaviour
    {
        private static SEManager sInstance;

        public static SEManager Instance{
            get{
                return SEManager.GetInstance();
            }
        }

        static SEManager GetInstance()
        {
            if (sInstance != null)
            {
                return sInstance;
            }

            sInstance = FindObjectOfType<SEManager>();
            if (sInstance == null)
            {
                var go = new GameObject("SEManager");
                sInstance = go.AddComponent<SEManager>();
            }
            return sInstance;
        }


        /// <summary>
        /// The first instance to wake, or the scene's one that Instance found before it woke, keeps
        /// itself across scene loads and loads the clips; any other removes itself and its GameObject.
        /// </summary>
        void Awake()
        {
            if (sInstance == null || sInstance == this)
            {
                sInstance = this;
                DontDestroyOnLoad(this);
                this.Init();
            }else{
                Destroy(this);
                Destroy(this.gameObject);
            }
        }

        private Dictionary<string, AudioClip> audioClips;
        private AudioSource audioSource;

        public void Play(Sound.SE SE)
        {
            if (App.Model.Data.AppPrefs.GetSoundSE() != App.Model.Data.AppPrefs.YesNo.Yes)
            {
                return;
            }

            string key = SE.FileName();
            if (!audioClips.ContainsKey(key))
            {
                Debug.LogError("can not find se audio clips...." + key);
                return;
            }
            // PlayOneShot lets several effects overlap on the single source.
            audioSource.PlayOneShot(audioClips[key]);   
        }
        
        void Init ()
        {
            this.audioSource = this.gameObject.AddComponent<AudioSource>();
            this.audioClips = new Dictionary<string, AudioClip> ();

            var clips = Resources.LoadAll<AudioClip>("Audio/SE");
            foreach (var clip in clips)
            {
                // Two clips with the same name make Dictionary.Add throw, ending the load.
                this.audioClips.Add(clip.name, clip);
            }
        }
    }
}
