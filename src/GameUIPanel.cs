/*
 * Switches the in-game HUD between layouts and handles the pause menu. Turn events swap the turn
 * sprite and toggle the timer and filler panels. Stage events hide the fear, timer, turn and
 * filler panels for the build stage and show them again afterwards. Escape or the menu button
 * opens the menu and pauses; Escape again closes it and resumes, unless the build stage is active.
 * Pausing goes to the GameManager when one exists, and otherwise to the TutorialManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameUIPanel : MonoBehaviour
{
    [SerializeField] private GameObject fearPanel;
    [SerializeField] private GameObject timerPanel;
    [SerializeField] private GameObject fillerPanel;
    [SerializeField] private GameObject turnPanel;
    [SerializeField] private Image turnImage;
    [SerializeField] private Sprite girlSprite;
    [SerializeField] private Sprite monsterSprite;
    [SerializeField] private Button MenuButton;
    [SerializeField] private GameObject menuPanel;
    [SerializeField] private GameObject gamePanel;

    /// <summary>
    /// True while the game panel, rather than the menu, is shown; it decides whether Escape opens
    /// or closes the menu.
    /// </summary>
    private bool is_game = true;
    /// <summary>
    /// True from the end of a game stage until the next one starts; HideMenu reads it to decide the
    /// pause state.
    /// </summary>
    private bool is_build = false;


    private void Start()
    {
        // Applies the player-turn layout before subscribing, so the HUD starts in that state
        // without waiting for an event.
        OnStartMainCharTurn();
        SubscribeDependencies();

        MenuButton.onClick.AddListener(ShowMenu);
    }

    private void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            if (is_game) {
                ShowMenu();
            }
            else {
                HideMenu();
            }
        }
    }

    private void SubscribeDependencies()
    {
        EventBus.OnStartEnemyTurn += OnStartEnemyTurn;
        EventBus.OnStartMainCharTurn += OnStartMainCharTurn;
        EventBus.OnGameStageEnded += OnStartBuildStage;
        EventBus.OnGameStageStarted += OnStartGameStage;
    }

    private void UnsubscribeDependencies()
    {
        EventBus.OnStartEnemyTurn -= OnStartEnemyTurn;
        EventBus.OnStartMainCharTurn -= OnStartMainCharTurn;
        EventBus.OnGameStageEnded -= OnStartBuildStage;
        EventBus.OnGameStageStarted -= OnStartGameStage;
    }

    private void ShowMenu() {
        menuPanel.SetActive(true);
        gamePanel.SetActive(false);
        SetPause(true);
        is_game = false;
    }

    private void HideMenu() {
        menuPanel.SetActive(false);
        gamePanel.SetActive(true);
        // The build stage keeps time stopped until a room is placed.
        SetPause(is_build);
        is_game = true;
    }

    private void SetPause(bool pause){
        // When neither manager exists, the menu still toggles but nothing is paused.
        if(GameManager.Instance){
            GameManager.Instance.SetPause(pause);
        }
        else if(TutorialManager.Instance){
            TutorialManager.Instance.SetPause(pause);
        }
    }

    /// <summary>
    /// During the enemy turn the filler panel takes the place of the timer panel.
    /// </summary>
    private void OnStartEnemyTurn()
    {
        turnImage.sprite = monsterSprite;
        timerPanel.SetActive(false);
        fillerPanel.SetActive(true);
    }

    private void OnStartMainCharTurn()
    {
        turnImage.sprite = girlSprite;
        timerPanel.SetActive(true);
        fillerPanel.SetActive(false);
    }

    /// <summary>
    /// Hides every gameplay panel while rooms are built and records the stage for HideMenu.
    /// </summary>
    void OnStartBuildStage()
    {
        is_build = true;
        fearPanel.SetActive(false);
        timerPanel.SetActive(false);
        turnPanel.SetActive(false);
        fillerPanel.SetActive(false);
    }

    void OnStartGameStage()
    {
        is_build = false;
        fearPanel.SetActive(true);
        timerPanel.SetActive(true);
        turnPanel.SetActive(true);
        fillerPanel.SetActive(false);
    }


    void OnDestroy()
    {
        UnsubscribeDependencies();
    }
}
