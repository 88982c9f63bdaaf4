/*
 * Plays UI sounds for button hover, button click and comic frame changes. It receives these from
 * the event bus after Initialize creates its single AudioSource on its GameObject, and OnDestroy
 * removes the handlers again.
 */
using UnityEngine;
using UnityEngine.Audio;

public class UIAudioManager : MonoBehaviour
{
    private UIAudioLibrary audioLibrary;
    private AudioSource audioSource;

    public void Initialize(UIAudioLibrary library, AudioMixerGroup uiGroup)
    {
        audioLibrary = library;

        audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.playOnAwake = false;
        audioSource.loop = false;
        audioSource.outputAudioMixerGroup = uiGroup;

        Debug.Log("UIAudioManager initialized");
        SubscribeDependencies();
    }

    private void SubscribeDependencies()
    {
        EventBus.OnButtonHover += OnButtonHover;
        EventBus.OnButtonClick += OnButtonClick;
        EventBus.OnComicFrameChanged += OnComicFrameChanged;
    }

    private void UnsubscribeDependencies()
    {
        EventBus.OnButtonHover -= OnButtonHover;
        EventBus.OnButtonClick -= OnButtonClick;
        EventBus.OnComicFrameChanged -= OnComicFrameChanged;
    }

    private void OnButtonHover()
    {
        PlayUIEvent(UIEventType.ButtonHover);
    }

    private void OnButtonClick()
    {
        PlayUIEvent(UIEventType.ButtonClick);
    }

    private void OnComicFrameChanged()
    {
        PlayUIEvent(UIEventType.ComicFrameChange);
    }

    private void PlayUIEvent(UIEventType eventType)
    {
        // A missing library makes every UI sound silently do nothing.
        if (audioLibrary == null)
            return;

        var clipData = audioLibrary.GetClipForEvent(eventType);
        if (clipData != null && clipData.clip != null)
        {
            // PlayOneShot lets a click layer over a hover sound still playing on the same source
            // instead of cutting it off. The entry's volume is passed as a per-shot scale.
            audioSource.PlayOneShot(clipData.clip, clipData.volume);
        }
    }

    void OnDestroy()
    {
        UnsubscribeDependencies();
    }
}
