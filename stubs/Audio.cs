// Stand-in for the Unity engine's audio (UnityEngine): AudioClip and AudioSource record what plays and for how long; nothing is heard.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; }
        /// <summary>
        /// Unity's AudioClip has no public constructor; clips come from assets or AudioClip.Create.
        /// This stub builds one from a name and a length.
        /// </summary>
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, mute;
        public bool playOnAwake = true;
        public float volume = 1f;
        bool playing;
        float left, shotLeft;

        public string LastPlayed { get; private set; }
        public int PlayedCount { get; private set; }
        public bool isPlaying => enabled && gameObject.activeInHierarchy && (playing || shotLeft > 1e-4f);

        public void Play()
        {
            if (clip == null || !enabled || !gameObject.activeInHierarchy) return;
            Record(clip);
            playing = true;
            left = clip.length;
        }
        public void Stop() { playing = false; shotLeft = 0; }
        /// <summary>
        /// volumeScale is ignored here, whereas Unity scales the one-shot's volume by it.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null || !enabled || !gameObject.activeInHierarchy) return;
            Record(clip);
            shotLeft = Math.Max(shotLeft, clip.length);
        }
        void Record(AudioClip c) { LastPlayed = c.name; PlayedCount++; }

        protected internal override void EngineOnEnable() { if (playOnAwake && clip != null) Play(); }
        internal override void Sleep() { base.Sleep(); Stop(); }

        // Sound plays in real time.
        protected internal override void EngineFrame()
        {
            if (playing && !loop && (left -= Time.unscaledDeltaTime) <= 1e-4f) playing = false;
            shotLeft = Math.Max(0, shotLeft - Time.unscaledDeltaTime);
        }
    }
}
