/*
 * Maps SFX event types to a clip and volume by searching an inspector array on each request.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "SFXAudioLibrary", menuName = "Audio/SFXAudioLibrary")]
public class SFXAudioLibrary : ScriptableObject
{
    [System.Serializable]
    public class SFXEventAudioClip
    {
        public SFXEventType eventType;
        public AudioClip clip;
        [Range(0f, 1f)]
        public float volume = 1f;
    }

    [SerializeField] private SFXEventAudioClip[] audioEvents;

    public SFXEventAudioClip GetClipForEvent(SFXEventType eventType)
    {
        foreach (var audioEvent in audioEvents)
        {
            // The first entry with a matching type is returned.
            if (audioEvent.eventType == eventType)
            {
                return audioEvent;
            }
        }

        // Unknown event types are logged and return null, so callers must check.
        Debug.LogWarning($"No clip found for SFX event: {eventType}");
        return null;
    }
}
