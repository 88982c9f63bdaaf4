/*
 * Serializable settings for one music clip: type key, clip, volume, looping, tempo in BPM and an
 * audio offset.
 */
using System;
using UnityEngine;

[Serializable]
public class MusicTrack
{
    public MusicType musicType;
    public AudioClip clip;
    [Range(0f, 1f)] public float volume = 1f;
    public bool loop = true;
    [Header("Rhythm Settings")]
    [Range(20f, 300f)] public float bpm = 120f;
    [Range(-0.2f, 0.2f)] public float audioOffset;
}
