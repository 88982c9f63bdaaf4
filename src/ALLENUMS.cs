/// <summary>
/// Shared enumerations give menus, comics, game flow, music, sound and UI events, palette colors
/// and upgrades a common set of named values.
/// </summary>
public enum ButtonAction
{
    None,
    StartGame,
    OpenMainMenu,
    Quit,
    NextTrack,
    Restart
}

public enum ComicDestination
{
    None,
    MainMenu,
    Tutorial,
    Game,
    Titres
}

public enum GameState
{
    Bootstrap,
    MainMenu,
    Game,
    Comic,
    Upgrade,
    Titres
}

public enum MusicType
{
    MenuMusic,
    GameMusic,
    TitresMusic,
    ComicMusic,
    /// <summary>
    /// None is declared last, so a default MusicType value is MenuMusic rather than None.
    /// </summary>
    None,
}

public enum SFXEventType
{
    PlayerLoose,
    PlayerWin,
    GirlWin,
    GirlLoose,
    EnemyWin,
    EnemyLoose,
    EnemyAttack,
    EnemyAttackEnemy,
    EnemyAttacGirl,
    EnemyFailAttack,
    RoomAdded,
    GlobalWin
}

public enum UIColorKey
{
    ButtonNormal,
    ButtonHover,
    ButtonClick,
    ButtonDisabled,
    CellOccupied,
    CellHover,
    CellAvailable
}

public enum UIEventType
{
    ButtonHover,
    ButtonClick,
    ComicFrameChange
}

public enum UpgradeType
{
    Timer,
    EnemyShootsAmount,
    IterCost,
    FearProgress,
    GirlRadius
}
