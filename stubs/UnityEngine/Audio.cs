// Stands in for UnityEngine.AudioClip and AudioSource: no sound, only timing (a source plays for its clip's length in real time).
using System;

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
        public bool loop;
        [NonSerialized] private float startedAt = float.NaN, pausedAt = float.NaN;

        public bool isPlaying => isActiveAndEnabled && float.IsNaN(pausedAt) && !float.IsNaN(startedAt) && clip != null
            && (loop || Time.unscaledTime - startedAt < clip.length);

        public void Play()
        {
            if (!isActiveAndEnabled) return;
            startedAt = Time.unscaledTime;
            pausedAt = float.NaN;
        }

        public void Stop() => startedAt = pausedAt = float.NaN;

        public void Pause()
        {
            if (float.IsNaN(pausedAt)) pausedAt = Time.unscaledTime;
        }

        /// <summary>Shifts the start by the paused span, so the clip's remaining time is kept.</summary>
        public void UnPause()
        {
            if (float.IsNaN(pausedAt)) return;
            startedAt += Time.unscaledTime - pausedAt;
            pausedAt = float.NaN;
        }

        private void OnDisable() => Stop();
    }
}
