/*
 * Keeps a single game-wide instance that tracks the stage count and score and reacts to bus
 * events. Ending a stage freezes time and shows the placement object, and starting one resumes
 * time and hides it. Game over hands the score to the ProgressManager from ServiceLocator and
 * opens the upgrade scene, while a win resets saved progress and starts the win comic.
 */
using System;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance { get; private set; }

    [NonSerialized]
    public int stage;
    [NonSerialized]
    public int winScore;

    [SerializeField] private GameObject placement;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {

            // A second copy destroys itself so Instance keeps pointing at the first one.
            Destroy(gameObject);
        }

    }


    void Start()
    {
        winScore = 0;
        stage = 0;

        SubscribeDependencies();
        // Called directly so the first stage starts unpaused with placement hidden, without
        // waiting for a bus event.
        OnStageStarted();
    }

    private void SubscribeDependencies()
    {
        EventBus.OnGameStageEnded += OnStageEnded;
        EventBus.OnGameStageStarted += OnStageStarted;
        EventBus.OnGameEnd += OnGameOver;
        EventBus.OnWin += OnGameWin;
    }

    private void UnsubscribeDependencies()
    {
        EventBus.OnGameStageEnded -= OnStageEnded;
        EventBus.OnGameStageStarted -= OnStageStarted;
        EventBus.OnGameEnd -= OnGameOver;
        EventBus.OnWin -= OnGameWin;
    }


    private void OnStageEnded()
    {
        SetPause(true);
        placement.SetActive(true);
        stage++;
    }

    private void OnStageStarted()
    {
        SetPause(false);
        placement.SetActive(false);
    }


    public void AddScore(int score)
    {
        winScore += score;

        EventBus.TriggerUpdateUI();
    }

    private void OnGameOver()
    {
        ServiceLocator.Get<ProgressManager>().OnGameOver(winScore);

        winScore = 0;

        SceneLoader.OpenUpgradeScene();
    }

    private void OnGameWin()
    {

        ServiceLocator.Get<ProgressManager>().ResetProgress();

        SceneLoader.StartComicWin();
    }

    public void SetPause(bool is_pause)
    {
        if (is_pause)
            Time.timeScale = 0f;
        else
            Time.timeScale = 1f;
    }

    void OnDestroy()
    {
        // EventBus events are reached through the type, so they are static and would otherwise
        // keep calling this destroyed object.
        UnsubscribeDependencies();
    }


}
