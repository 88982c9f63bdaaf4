/*
 * Tracks the current and previous game state and announces each state it enters on the event bus.
 * The starting state is guessed from the scene name. Later changes go through SetState, which
 * ignores repeats, so listeners such as the music manager hear one event per real change. Titres
 * and Upgrade raise the same event, and Bootstrap raises none.
 */
using System;
using UnityEngine;


public class GameStateManager : MonoBehaviour
{
    private GameState currentState;
    private GameState previousState;
    public GameState CurrentState => currentState;
    public GameState PreviousState => previousState;


    public void Initialize(string currentSceneName)
    {
        GameState initialState = DetermineStateFromScene(currentSceneName);
        currentState = initialState;
        previousState = GameState.Bootstrap;

        Debug.Log($"[GameStateManager] Initialized with state: {currentState} (scene: {currentSceneName})");
        // Unlike SetState, this path has no equality check, so the event for the starting state
        // fires even at startup.
        checkState(currentState);

    }

    private GameState DetermineStateFromScene(string sceneName)
    {
        // Matching is by lowercase substring, checked in this order, and the first hit wins: a
        // scene named "GameMenu" becomes "gamemenu", contains "menu", and maps to MainMenu before
        // the "game" test runs. A tutorial scene maps to Comic.
        string lowerScene = sceneName.ToLower();

        if (lowerScene.Contains("menu"))
            return GameState.MainMenu;
        else if (lowerScene.Contains("game"))
            return GameState.Game;
        else if (lowerScene.Contains("comic"))
            return GameState.Comic;
        else if (lowerScene.Contains("titres"))
            return GameState.Titres;
        else if (lowerScene.Contains("tutorial"))
            return GameState.Comic;
        else if (lowerScene.Contains("upgrade"))
            return GameState.Upgrade;
        else
        {
            Debug.LogWarning($"[GameStateManager] Unknown scene: {sceneName}, using Bootstrap state");
            return GameState.Bootstrap;
        }
    }




    public void SetState(GameState newState)
    {
        // Returning here keeps previousState intact and avoids raising the same event twice.
        if (currentState == newState)
        {
            Debug.Log($"[GameStateManager] Already in state {newState}, ignoring");
            return;
        }

        previousState = currentState;
        currentState = newState;

        Debug.Log($"[GameStateManager] State transition: {previousState} - {newState}");
        checkState(currentState);
    }

    private void checkState(GameState currState)
    {

        switch (currState)
        {
            case GameState.MainMenu:
                EventBus.TriggerMenuEnter();
                break;
            case GameState.Game:
                EventBus.TriggerGameStart();
                break;
            case GameState.Comic:
                EventBus.TriggerComicStart();
                break;
            case GameState.Titres:
            case GameState.Upgrade:
                EventBus.TriggerTitresStart();
                break;
        }
    }

    public void StartGame()
    {
        SetState(GameState.Game);
    }

    public void ReturnToMenu()
    {
        SetState(GameState.MainMenu);
    }

    public void StartTitres()
    {
        SetState(GameState.Titres);
    }

    public void StartComic()
    {
        SetState(GameState.Comic);
    }

    public void StartUpgrade()
    {
        SetState(GameState.Upgrade);
    }

    public bool IsPlaying() => currentState == GameState.Game;

    public bool IsInMenu() => currentState == GameState.MainMenu;

}
