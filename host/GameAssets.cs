/*
 * Builds, once per instance, every asset the Bootstrap object in Scenes is given, each field being
 * set by name through Make as an inspector would. Field initializers run top to bottom before the
 * constructor body, so the Game scene's prefabs and the upgrade list already exist when the audio
 * mixer and its groups are made. Scenes.Start makes one instance and hands it to every scene
 * builder, so all scenes share these objects.
 */
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// The project's assets, made once with the values a designer would set.
/// </summary>
public class GameAssets
{
    /// <summary>
    /// roomCellSize is its own value and is not read from GamePrefabs.CellSize, so changing one
    /// leaves the other at 10.
    /// </summary>
    public readonly GameData GameData = Make.Asset<GameData>("GameData",
        ("roomCellSize", 10f), ("iterationTime", 10f), ("coins", 0), ("enemyShootCharges", 2),
        ("timerMultiplier", 0.5f), ("iterCost", 1), ("fearProgress", 3), ("girlRadius", 3f));

    /// <summary>
    /// Make.Each produces one entry for every UIColorKey value, so a key added to the enum gets an
    /// entry with PaletteColor's fallback colour.
    /// </summary>
    public readonly ColorPalette Palette = Make.Asset<ColorPalette>("ColorPalette",
        ("colors", Make.Each<UIColorKey, ColorPalette.ColorEntry>(key => new ColorPalette.ColorEntry { key = key, color = PaletteColor(key) })));

    /// <summary>
    /// Make.Clip makes mono 44100 Hz clips, so the 120-second menu theme holds 120 × 44100 =
    /// 5,292,000 samples.
    /// </summary>
    public readonly MusicAudioLibrary MusicLibrary = Make.Asset<MusicAudioLibrary>("MusicAudioLibrary",
        ("tracks", new[]
        {
            new MusicTrack { musicType = MusicType.MenuMusic, clip = Make.Clip("menu_theme", 120f), volume = 0.8f, bpm = 100f },
            new MusicTrack { musicType = MusicType.GameMusic, clip = Make.Clip("game_theme", 120f), volume = 0.7f, bpm = 120f },
            new MusicTrack { musicType = MusicType.TitresMusic, clip = Make.Clip("titres_theme", 90f), volume = 0.8f, bpm = 90f },
            new MusicTrack { musicType = MusicType.ComicMusic, clip = Make.Clip("comic_theme", 90f), volume = 0.6f, bpm = 80f }
        }));

    /// <summary>
    /// There is one clip per SFXEventType, named "sfx_" plus the enum name and one second (44100
    /// samples) long.
    /// </summary>
    public readonly SFXAudioLibrary SfxLibrary = Make.Asset<SFXAudioLibrary>("SFXAudioLibrary",
        ("audioEvents", Make.Each<SFXEventType, SFXAudioLibrary.SFXEventAudioClip>(type => new SFXAudioLibrary.SFXEventAudioClip { eventType = type, clip = Make.Clip("sfx_" + type, 1f) })));

    public readonly UIAudioLibrary UiLibrary = Make.Asset<UIAudioLibrary>("UIAudioLibrary",
        ("audioEvents", Make.Each<UIEventType, UIAudioLibrary.UIEventAudioClip>(type => new UIAudioLibrary.UIEventAudioClip { eventType = type, clip = Make.Clip("ui_" + type, 0.2f) })));

    public readonly MusicPlaylist GamePlaylist = Make.Asset<MusicPlaylist>("GamePlaylist",
        ("tracks", new[] { Make.Clip("game_track_1", 60f), Make.Clip("game_track_2", 60f), Make.Clip("game_track_3", 60f) }), ("loop", true));

    public readonly GameSettings Settings = Make.Asset<GameSettings>("GameSettings");

    public readonly AudioClip[] AmbientClips = { Make.Clip("ambient_creak", 2f), Make.Clip("ambient_drip", 1f), Make.Clip("ambient_wind", 3f) };

    public readonly GamePrefabs Prefabs = new GamePrefabs();

    /// <summary>
    /// UpgradeScene.Upgrades runs once for each GameAssets, so every scene reads the same list.
    /// </summary>
    public readonly UpgradeList Upgrades = UpgradeScene.Upgrades();

    public readonly AudioMixer Mixer;
    public readonly AudioMixerGroup MusicGroup;
    public readonly AudioMixerGroup SfxGroup;
    public readonly AudioMixerGroup UiGroup;

    /// <summary>
    /// The mixer groups are made here, after all the field initializers, and each one is attached
    /// to Mixer.
    /// </summary>
    public GameAssets()
    {
        Mixer = new AudioMixer("MainMixer");
        MusicGroup = new AudioMixerGroup(Mixer, "Music");
        SfxGroup = new AudioMixerGroup(Mixer, "SFX");
        UiGroup = new AudioMixerGroup(Mixer, "UI");
    }

    private static Color PaletteColor(UIColorKey key)
    {
        // Keys without their own case fall to the pale blue default; ButtonDisabled is the only
        // colour with an alpha below 1.
        return key switch
        {
            UIColorKey.ButtonNormal => new Color(0.85f, 0.85f, 0.85f),
            UIColorKey.ButtonHover => new Color(1f, 0.8f, 0.3f),
            UIColorKey.ButtonClick => new Color(0.9f, 0.5f, 0.1f),
            UIColorKey.ButtonDisabled => new Color(0.4f, 0.4f, 0.4f, 0.5f),
            UIColorKey.CellOccupied => new Color(0.3f, 0.3f, 0.3f),
            UIColorKey.CellHover => new Color(0.4f, 0.9f, 0.4f),
            _ => new Color(0.7f, 0.9f, 1f)
        };
    }
}
