using UnityEngine;

/// <summary>
/// Clips played in order; after the last one GetNextTrack gives null, or starts over when loop is set.
/// </summary>
[CreateAssetMenu(fileName = "MusicPlaylist", menuName = "Audio/MusicPlaylist")]
public class MusicPlaylist : ScriptableObject
{
    [SerializeField] private AudioClip[] tracks;
    [SerializeField] private bool loop;

    private int nextIndex;

    public int TrackCount => tracks != null ? tracks.Length : 0;

    public void Initialize()
    {
        nextIndex = 0;
    }

    public AudioClip GetNextTrack()
    {
        if (TrackCount == 0)
            return null;

        if (nextIndex >= TrackCount)
        {
            if (!loop)
                return null;

            nextIndex = 0;
        }

        return tracks[nextIndex++];
    }
}
