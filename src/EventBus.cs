/*
 * Acts as a global static hub of game-wide signals. A publisher calls a Trigger method, and every
 * handler subscribed to the matching event runs at once, synchronously, in subscription order.
 * Every event carries no data except OnRoomAdded, which passes a list of Transforms. Because the
 * events are static, subscriptions outlive the scene that made them until they are removed with -=
 * or dropped together by ClearAllSubscriptions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class EventBus
{
    // Именованные события
    public static event Action OnGameStart;
    public static event Action OnMenuEnter;
    public static event Action OnGameEnd;
    public static event Action OnComicStart;
    public static event Action OnTitresStart;

    public static event Action OnWin;


    public static event Action OnUpdateUI;
    public static event Action OnButtonHover;
    public static event Action OnButtonClick;
    public static event Action OnComicFrameChanged;

    public static event Action OnGameStageEnded;
    public static event Action OnGameStageStarted;

    public static event Action OnCheckWinLoose;

    public static event Action OnPlayerLoose;
    public static event Action OnPlayerWin;

    public static event Action OnTimerEnd;

    /// <summary>
    /// Handlers receive the caller's own list instance. Changes one handler makes to it are seen by
    /// the caller and by later handlers.
    /// </summary>
    public static event Action<List<Transform>> OnRoomAdded;

    public static event Action OnStartMainCharTurn;
    public static event Action OnStartEnemyTurn;


    public static event Action OnEnemyLoose;
    public static event Action OnEnemyWin;

    public static event Action OnGirlLoose;
    public static event Action OnGirlWin;



    // Методы вызова событий
    public static void TriggerGameStart() => OnGameStart?.Invoke();
    /// <summary>
    /// In each Trigger method, the null-conditional invoke makes firing an event with no
    /// subscribers a no-op. An exception thrown by a handler reaches the caller and skips the
    /// handlers after it.
    /// </summary>
    public static void TriggerMenuEnter() => OnMenuEnter?.Invoke();
    public static void TriggerGameEnd() => OnGameEnd?.Invoke();
    public static void TriggerComicStart() => OnComicStart?.Invoke();
    public static void TriggerTitresStart() => OnTitresStart?.Invoke();

    public static void TriggerWin() => OnWin?.Invoke();

    public static void TriggerUpdateUI() => OnUpdateUI?.Invoke();
    public static void TriggerButtonHover() => OnButtonHover?.Invoke();
    public static void TriggerButtonClick() => OnButtonClick?.Invoke();
    public static void TriggerComicFrameChanged() => OnComicFrameChanged?.Invoke();

    public static void TriggerGameStageEnded() => OnGameStageEnded?.Invoke();   

    public static void TriggerGameStageStarted() => OnGameStageStarted?.Invoke();

    public static void TriggerCheckWinLoose() => OnCheckWinLoose?.Invoke();

    public static void TriggerPlayerLoose() => OnPlayerLoose?.Invoke();
    public static void TriggerPlayerWin() => OnPlayerWin?.Invoke();

    public static void TriggerTimerEnd() => OnTimerEnd?.Invoke();

    public static void TriggerRoomAdded(List<Transform> spawnTransforms) => OnRoomAdded?.Invoke(spawnTransforms);

    public static void TriggerOnStartMainCharTurn() => OnStartMainCharTurn?.Invoke();
    public static void TriggerOnStartEnemyTurn() => OnStartEnemyTurn?.Invoke();

    public static void TriggerEnemyLoose() => OnEnemyLoose?.Invoke();
    public static void TriggerEnemyWin() => OnEnemyWin?.Invoke();

    public static void TriggerGirlLoose() => OnGirlLoose?.Invoke();
    public static void TriggerGirlWin() => OnGirlWin?.Invoke();
    /// <summary>
    /// Sets all 23 events back to null, dropping every subscriber at once. A component that
    /// subscribed earlier hears nothing more until it subscribes again.
    /// </summary>
    public static void ClearAllSubscriptions()
    {
        OnGameStart = null;
        OnMenuEnter = null;
        OnGameEnd = null;
        OnComicStart = null;
        OnTitresStart = null;
        OnWin = null;
        OnUpdateUI = null;
        OnButtonHover = null;
        OnButtonClick = null;
        OnComicFrameChanged = null;

        OnGameStageEnded = null;
        OnGameStageStarted = null;
        OnCheckWinLoose = null;

        OnPlayerLoose = null;
        OnPlayerWin = null;
        OnTimerEnd = null;
        OnRoomAdded = null;
        OnStartMainCharTurn = null;
        OnStartEnemyTurn = null;

        OnEnemyLoose = null;
        OnEnemyWin = null;
        OnGirlLoose = null;
        OnGirlWin = null;
    }
}
