// Stand-in for UnityEngine's AudioSource (engine stand-in; no Unity here): silent playback state that advances with frame time.
using System;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        AudioClip currentClip;
        float currentVolume = 1f;
        [NonSerialized] bool playing;
        [NonSerialized] bool paused;
        [NonSerialized] float delayLeft = -1f;

        // Changing the clip stops playback.
        public AudioClip clip
        {
            get { return currentClip; }
            set
            {
                if (!ReferenceEquals(value, currentClip))
                {
                    Stop();
                }
                currentClip = value;
            }
        }

        public bool loop { get; set; }

        public float volume
        {
            get { return currentVolume; }
            set { currentVolume = Mathf.Clamp01(value); }
        }

        [field: NonSerialized]
        public float time { get; set; }

        // False while paused or still waiting out a PlayDelayed delay.
        public bool isPlaying
        {
            get { return playing; }
        }

        public void Play()
        {
            delayLeft = -1f;
            paused = false;
            playing = currentClip != null;
        }

        public void PlayDelayed(float delay)
        {
            Stop();
            delayLeft = Mathf.Max(0f, delay);
        }

        public void Stop()
        {
            playing = false;
            paused = false;
            delayLeft = -1f;
            time = 0f;
        }

        public void Pause()
        {
            if (playing)
            {
                playing = false;
                paused = true;
            }
        }

        public void UnPause()
        {
            if (paused)
            {
                paused = false;
                playing = true;
            }
        }

        internal static void EngineStep()
        {
            float dt = Time.deltaTime;
            foreach (AudioSource source in Object.FindObjectsOfType<AudioSource>())
            {
                if (source.isActiveAndEnabled)
                {
                    source.Advance(dt);
                }
            }
        }

        void Advance(float dt)
        {
            if (delayLeft >= 0f)
            {
                delayLeft -= dt;
                if (delayLeft < 0f)
                {
                    Play();
                }
                return;
            }
            if (!playing)
            {
                return;
            }
            float length = currentClip.length;
            // Time follows frame time rather than real playback, so with the one-second clip a
            // looping source at 0.9 s plus dt 0.2 wraps to 0.1, and a non-looping one stops.
            time += dt;
            if (time < length)
            {
                return;
            }
            if (loop)
            {
                time %= length;
            }
            else
            {
                Stop();
            }
        }
    }
}
