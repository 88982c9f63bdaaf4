/*
 * Maps music types to track settings. An inspector array is copied into a dictionary, either by an
 * explicit Initialize call or lazily on the first GetTrack, and lookups then read that dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "MusicAudioLibrary", menuName = "Audio/MusicAudioLibrary")]
public class MusicAudioLibrary : ScriptableObject
{
    [SerializeField] private MusicTrack[] tracks;
    
    private Dictionary<MusicType, MusicTrack> trackDictionary;

    public void Initialize()
    {
        trackDictionary = new Dictionary<MusicType, MusicTrack>();
        
        foreach (var track in tracks)
        {
            // The first track for a type wins; later duplicates are logged and skipped.
            if (!trackDictionary.ContainsKey(track.musicType))
            {
                trackDictionary.Add(track.musicType, track);
            }
            else
            {
                Debug.LogWarning($"Duplicate music track for type: {track.musicType}");
            }
        }
    }
    
    public MusicTrack GetTrack(MusicType type)
    {
        // The dictionary is built only once, so later array edits need another Initialize call.
        if (trackDictionary == null)
        {
            Initialize();
        }

        if (trackDictionary.TryGetValue(type, out MusicTrack track))
        {
            return track;
        }

        Debug.LogWarning($"Music track not found for type: {type}");
        // Callers get null for unknown types and must check for it.
        return null;
    }
}
