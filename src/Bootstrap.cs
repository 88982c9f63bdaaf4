using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

/// <summary>
/// Starts the game's services on its own object, which is kept across scene loads. A later copy, as in
/// a scene loaded again, destroys its own object.
/// </summary>
public class Bootstrap : MonoBehaviour
{
    private static Bootstrap instance;

    [Header("Data")]
    [SerializeField] private GameData gameData;
    [SerializeField] private ColorPalette colorPalette;
    [SerializeField] private GameSettings gameSettings;

    [Header("Audio")]
    [SerializeField] private MusicAudioLibrary musicLibrary;
    [SerializeField] private SFXAudioLibrary sfxLibrary;
    [SerializeField] private UIAudioLibrary uiLibrary;
    [SerializeField] private MusicPlaylist gameMusicPlaylist;
    [SerializeField] private AudioMixer audioMixer;
    [SerializeField] private AudioMixerGroup musicGroup;
    [SerializeField] private AudioMixerGroup sfxGroup;
    [SerializeField] private AudioMixerGroup uiGroup;

    private void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject);

        AddService<ProgressManager>().Initialize(gameData);
        AddService<ColorPaletteManager>().Initialize(colorPalette);
        AddService<AudioSettingsManager>().Initialize(gameSettings, audioMixer);
        AddService<MusicAudioManager>().Initialize(musicLibrary, musicGroup, gameMusicPlaylist);
        AddService<SFXAudioManager>().Initialize(sfxLibrary, sfxGroup);
        AddService<UIAudioManager>().Initialize(uiLibrary, uiGroup);
        AddService<LocalizationManager>().Initialize();
        AddService<BeatManager>().Initialize();

        // Last, so the first state's event reaches every service already listening.
        AddService<GameStateManager>().Initialize(SceneManager.GetActiveScene().name);

        Debug.Log("[Bootstrap] Services started");
    }

    private T AddService<T>() where T : MonoBehaviour
    {
        T service = gameObject.AddComponent<T>();
        ServiceLocator.Register(service);
        return service;
    }
}
