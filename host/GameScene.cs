/*
 * Builds the objects of a playable level: a camera, the level matrix with its block and free-cell
 * parents, a turn manager that spawns the girl and the ghost, the HUD with its pause menu, the
 * room-buying panel and the ambient sound player. BuildPlay returns the pieces that callers still
 * need to wire up, and Build adds the game manager and the timer to them. Each step fills in
 * fields of Play that a later step reads, so the order of the calls must stay as it is.
 */
using MatrixBasedGame;
using TurnBasedGame;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Game scene, in pieces the Tutorial scene reuses. Objects are made in the order their Start
/// needs: the level before the room panel that places the end block on it.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// The GameManager and the GameTimer come last because they need the Placement panel and the
    /// timer bar that BuildPlay creates.
    /// </summary>
    public static void Build(GameAssets assets)
    {
        Play play = BuildPlay(assets);
        Make.Add<GameManager>(Make.Object("GameManager"), ("placement", play.Placement));
        Make.Add<GameTimer>(Make.Object("GameTimer"), ("imageBar", play.TimerBar));
    }

    /// <summary>
    /// What both the Game and the Tutorial are played with.
    /// </summary>
    public class Play
    {
        /// <summary>
        /// BuildPlay fills Canvas and Placement, and BuildHud fills Hud and TimerBar.
        /// </summary>
        public Transform Canvas;
        public GameObject Placement;
        public GameObject Hud;
        public Image TimerBar;
    }

    public static Play BuildPlay(GameAssets assets)
    {
        GamePrefabs prefabs = assets.Prefabs;
        var play = new Play();

        GameObject cameraObject = Make.Object("Camera");
        cameraObject.tag = "MainCamera";
        cameraObject.transform.position = new Vector3(0f, 0f, -10f);
        Make.Add<Camera>(cameraObject, ("size", 12f), ("background", Color.white));
        // The same CameraFollow is handed to the TurnManager below.
        CameraFollow cameraFollow = Make.Add<CameraFollow>(cameraObject);

        Transform blocks = Make.Object("Blocks").transform;
        Transform freeCells = Make.Object("FreeCells").transform;
        GameObject level = Make.Rect("Level", null, GamePrefabs.CellSize, GamePrefabs.CellSize);
        LevelMatrix matrix = Make.Add<LevelMatrix>(level, ("cellPrefab", prefabs.Cell), ("startBlockPrefab", prefabs.StartBlock),
            ("middleBlockPrefab", prefabs.MiddleBlock), ("endBlockPrefab", prefabs.EndBlock), ("emptyPrefab", prefabs.FreeCellMarker),
            ("emtyParent", freeCells), ("blockParent", blocks));

        Transform girlSpawn = Make.Object("GirlSpawn").transform;
        Transform enemySpawns = Make.Object("EnemySpawns").transform;
        Make.Add<TurnManager>(Make.Object("TurnManager"), ("mainCharacterPrefab", prefabs.Girl), ("enemyCharacterPrefab", prefabs.Ghost),
            ("mainCharacterSpawn", girlSpawn), ("enemySpawnParentTransform", enemySpawns), ("cameraFollow", cameraFollow));

        // The canvas must exist before BuildHud, which parents the HUD and the pause menu to
        // play.Canvas.
        play.Canvas = Ui.Canvas().transform;
        BuildHud(assets, play);

        play.Placement = Ui.Panel("Placement", play.Canvas, 0f, 400f);
        Ui.Text("Hint", play.Placement.transform, "Buy a room, turn it with R or the right button, click to place it");
        Transform roomSpawn = Make.Object("NewRooms").transform;
        // The room panel object holds the RoomPanel component, and the Rooms child it controls
        // sits 350 units below the centre.
        GameObject roomPanel = Make.Object("RoomPanel", play.Canvas);
        GameObject rooms = Ui.Panel("Rooms", roomPanel.transform, 0f, -350f);
        Transform buttons = Make.Rect("Buttons", rooms.transform, 700f, 220f).transform;
        Make.Add<RoomPanel>(roomPanel, ("buttonContainer", buttons), ("buttonPrefab", prefabs.RoomButton), ("roomList", prefabs.Rooms),
            ("roomPanel", rooms), ("roomSpawnParent", roomSpawn), ("levelMatrix", matrix));

        // Ambient clips play at random intervals of 8 to 16 seconds through the SFX group, at 0.6
        // of their volume.
        Make.Add<AmbientSoundPlayer>(Make.Object("Ambient"), ("minInterval", 8f), ("maxInterval", 16f), ("volumeMultiplier", 0.6f),
            ("audioMixerGroup", assets.SfxGroup), ("ambientSounds", assets.AmbientClips));
        return play;
    }

    private static void BuildHud(GameAssets assets, Play play)
    {
        // The HUD covers a 1920 × 1080 canvas, and its panels are placed at ±700 or 0 on x and 450
        // on y.
        play.Hud = Make.Rect("Hud", play.Canvas, 1920f, 1080f);
        GameObject fearPanel = Ui.Panel("FearPanel", play.Hud.transform, -700f, 450f);
        Transform icons = Make.Rect("Icons", fearPanel.transform, 400f, 80f).transform;
        Make.Add<FearProgress>(fearPanel, ("iconPrefab", assets.Prefabs.FearIcon), ("iconsContainer", icons));

        GameObject timerPanel = Ui.Panel("TimerPanel", play.Hud.transform, 0f, 450f);
        play.TimerBar = Ui.Image("TimerBar", timerPanel.transform, Make.Sprite("timer_bar"));
        // The filler panel sits at the same position as the timer panel.
        GameObject fillerPanel = Ui.Panel("FillerPanel", play.Hud.transform, 0f, 450f);
        GameObject turnPanel = Ui.Panel("TurnPanel", play.Hud.transform, 700f, 450f);
        Image turnImage = Ui.Image("TurnImage", turnPanel.transform);
        Button menuButton = Ui.Button("MenuButton", play.Hud.transform, 850f, -450f, "II");

        // The pause menu is parented to the canvas rather than to the HUD, so it can be shown or
        // hidden separately from the gamePanel.
        GameObject menu = Ui.Panel("GameMenu", play.Canvas);
        Ui.ActionButton("NextTrack", menu.transform, ButtonAction.NextTrack, 0f, 100f);
        Ui.ActionButton("OpenMainMenu", menu.transform, ButtonAction.OpenMainMenu, 0f, -100f);
        menu.SetActive(false);

        // GameUIPanel lives on the canvas object and gets every panel, both turn sprites and the
        // menu button that it switches between.
        Make.Add<GameUIPanel>(play.Canvas.gameObject, ("fearPanel", fearPanel), ("timerPanel", timerPanel), ("fillerPanel", fillerPanel),
            ("turnPanel", turnPanel), ("turnImage", turnImage), ("girlSprite", Make.Sprite("turn_girl")), ("monsterSprite", Make.Sprite("turn_monster")),
            ("MenuButton", menuButton), ("menuPanel", menu), ("gamePanel", play.Hud));
    }
}
