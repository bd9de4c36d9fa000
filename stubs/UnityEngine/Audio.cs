// Stands in for UnityEngine.AudioClip and AudioSource: no sound, only timing (a source plays for its clip's length in real time).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        internal float clipLength = 1;

        public float length => clipLength;
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop, mute;
        [NonSerialized] private float startedAt = float.NaN, pausedAt = float.NaN;
        [NonSerialized] private readonly List<(AudioClip clip, float endsAt)> oneShots = new List<(AudioClip, float)>();

        /// <summary>True while the clip has time left (or loops), or a one-shot is still sounding.</summary>
        public bool isPlaying
        {
            get
            {
                float now = float.IsNaN(pausedAt) ? Time.unscaledTime : pausedAt;
                oneShots.RemoveAll(s => s.endsAt <= now);
                bool main = !float.IsNaN(startedAt) && clip != null && (loop || now - startedAt < clip.length);
                return isActiveAndEnabled && float.IsNaN(pausedAt) && (main || oneShots.Count > 0);
            }
        }

        public void Play()
        {
            if (!isActiveAndEnabled) return;
            startedAt = Time.unscaledTime;
            pausedAt = float.NaN;
        }

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1);

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip != null && isActiveAndEnabled) oneShots.Add((clip, Time.unscaledTime + clip.length));
        }

        public void Stop()
        {
            startedAt = pausedAt = float.NaN;
            oneShots.Clear();
        }

        public void Pause()
        {
            if (float.IsNaN(pausedAt)) pausedAt = Time.unscaledTime;
        }

        /// <summary>Shifts the start by the paused span, so the clip's remaining time is kept.</summary>
        public void UnPause()
        {
            if (float.IsNaN(pausedAt)) return;
            float paused = Time.unscaledTime - pausedAt;
            startedAt += paused;
            for (int i = 0; i < oneShots.Count; i++) oneShots[i] = (oneShots[i].clip, oneShots[i].endsAt + paused);
            pausedAt = float.NaN;
        }

        private void OnDisable() => Stop();
    }
}
