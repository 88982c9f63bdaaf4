/*
 * Maps UI event types to a clip and volume by searching an inspector array on each request.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "UIAudioLibrary", menuName = "Audio/UIAudioLibrary")]
public class UIAudioLibrary : ScriptableObject
{
    [System.Serializable]
    public class UIEventAudioClip
    {
        public UIEventType eventType;
        public AudioClip clip;
        [Range(0f, 1f)]
        public float volume = 1f;
    }

    [SerializeField] private UIEventAudioClip[] audioEvents;

    public UIEventAudioClip GetClipForEvent(UIEventType eventType)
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
        Debug.LogWarning($"No clip found for UI event: {eventType}");
        return null;
    }
}
