// Stand-in for the engine (Unity): there is no sound device, so this is the speaker. A source's time
// moves with the frames and every sound that starts is reported. Written from what the scripts call,
// not from the engine's source.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = lengthSamples / (float)frequency };
        }
    }

    public static class AudioSettings
    {
        /// <summary>
        /// The audio clock: unscaled seconds since the start, moving with the frames.
        /// </summary>
        public static double dspTime => Time.unscaledTimeValue;
    }

    public class AudioSource : Behaviour
    {
        public sealed class PlayRecord
        {
            public float Time;
            public AudioSource Source;
            public AudioClip Clip;
            public float Volume;
            public bool OneShot;

            public override string ToString()
            {
                return $"[Audio] {Source.name}: {(OneShot ? "one-shot" : "play")} {Clip.name} (volume {Volume:F2}{(Source.loop && !OneShot ? ", loop" : "")})";
            }
        }

        [SerializeField] private AudioClip clipValue;
        [SerializeField] private float volumeValue = 1f;
        [SerializeField] private bool loopValue;
        [SerializeField] private bool playOnAwakeValue = true;
        [SerializeField] private float spatialBlendValue;
        [SerializeField] private AudioMixerGroup mixerGroup;
        private bool playing;
        private bool paused;
        private double position;
        private readonly List<double> oneShotEnds = new List<double>();

        public AudioClip clip
        {
            get => clipValue;
            set => clipValue = value;
        }

        public float volume
        {
            get => volumeValue;
            set => volumeValue = Mathf.Clamp01(value);
        }

        public bool loop
        {
            get => loopValue;
            set => loopValue = value;
        }

        public bool playOnAwake
        {
            get => playOnAwakeValue;
            set => playOnAwakeValue = value;
        }

        public float spatialBlend
        {
            get => spatialBlendValue;
            set => spatialBlendValue = value;
        }

        public AudioMixerGroup outputAudioMixerGroup
        {
            get => mixerGroup;
            set => mixerGroup = value;
        }

        public float time
        {
            get => (float)position;
            set => position = value;
        }

        /// <summary>
        /// True while the clip plays, or a one-shot is still sounding; false while paused.
        /// </summary>
        public bool isPlaying => !paused && (playing || oneShotEnds.Count > 0);

        public void Play()
        {
            if (clipValue == null) return;
            playing = true;
            paused = false;
            position = 0;
            Engine.ReportPlay(new PlayRecord { Time = UnityEngine.Time.time, Source = this, Clip = clipValue, Volume = volumeValue });
        }

        public void Stop()
        {
            playing = false;
            paused = false;
            position = 0;
            oneShotEnds.Clear();
        }

        public void Pause() => paused = playing;
        public void UnPause() => paused = false;

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null) return;
            oneShotEnds.Add(AudioSettings.dspTime + clip.length);
            Engine.ReportPlay(new PlayRecord { Time = UnityEngine.Time.time, Source = this, Clip = clip, Volume = volumeValue * volumeScale, OneShot = true });
        }

        internal static void Advance(double dt)
        {
            foreach (AudioSource source in Engine.Live<AudioSource>())
            {
                source.oneShotEnds.RemoveAll(end => end <= AudioSettings.dspTime);
                if (!source.playing || source.paused) continue;
                source.position += dt;
                float length = source.clipValue.length;
                if (source.position < length) continue;
                if (source.loopValue && length > 0f)
                {
                    source.position %= length;
                }
                else
                {
                    source.playing = false;
                    source.position = 0;
                }
            }
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public AudioMixer(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Any name is stored and true is returned in this stub, unlike Unity, which returns false
        /// for a parameter the mixer does not expose.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            parameters[name] = value;
            return true;
        }

        /// <summary>
        /// A parameter is found here only after SetFloat. Unity reads any exposed parameter's
        /// current value.
        /// </summary>
        public bool GetFloat(string name, out float value) => parameters.TryGetValue(name, out value);
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; }

        public AudioMixerGroup(AudioMixer mixer, string name)
        {
            audioMixer = mixer;
            this.name = name;
        }
    }
}
