/*
 * Runs the level as turns alternating between the heroine and a growing set of ghosts, each played
 * live once and then replayed. After a heroine win a new ghost spawns, the player drives it and
 * the heroine replays her recording; after a ghost win that ghost replays while the player drives
 * the heroine again. A loss restarts the same turn with a fresh recorder and everyone back at
 * their spawn. The turn counter, the frame counter that indexes replays and the spawn list are
 * state shared by all these steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;

namespace TurnBasedGame
{
    /// <summary>
    /// Runs the alternating turns: heroine, then a new ghost, each later replaying what was
    /// recorded. Frame counter drives replay indexing.
    /// </summary>
    // Runs after the characters, so they read a frame before it is counted and a replay starts with
    // the first recorded frame.
    [DefaultExecutionOrder(100)]
    public class TurnManager : MonoBehaviour
    {
        [Header("Game Settings")]
        private int targetFrameRate = 30;

        [SerializeField] GameObject mainCharacterPrefab;
        [SerializeField] GameObject enemyCharacterPrefab;
        [SerializeField] GameObject enemySpawnPrefab;

        [Header("Spawn Settings")]
        [SerializeField] Transform mainCharacterSpawn;
        [SerializeField] Transform enemySpawnParentTransform;
        List<Transform> enemySpawnTransforms = new List<Transform>();

        [Header("Game State")]
        GameState currentState;
        int currentTurn;
        [NonSerialized] public int currentFrame;

        public static TurnManager Instance { get; private set; }

        List<GameObject> enemies = new();
        GameObject mainCharacter;
        private PlayerController playerController;
        private ComputerController computerController;
        private List<ComputerController> computerControllers = new();

        [SerializeField] private CameraFollow cameraFollow;


        private BaseCharacter getLastControlledEnemy()
        {
            var currentEnemies = enemies.Count;

            if (currentEnemies > 0)
            {
                return cast(enemies[currentEnemies - 1]);
            }

            return null; // No enemies found
        }


        private void Awake()
        {
            Instance = this;
            // Application.targetFrameRate only takes effect with vSync off, hence the next line.
            Application.targetFrameRate = targetFrameRate;
            QualitySettings.vSyncCount = 0;
            InitializeGame();
            SubscribeDependencies();
        }

        private void FixedUpdate()
        {
            // Reset to 0 at every turn start or restart, so replays begin at their first recorded
            // step.
            currentFrame++;
        }

        private void InitializeGame()
        {
            FillSpawnPoints();
            SpawnMainCharacter();
            // The first turn is a heroine turn with no ghosts, so it has nothing to replay.
            StartMainCharacterTurn();
        }

        private void SubscribeDependencies()
        {
            EventBus.OnCheckWinLoose += OnCheckWinLoose;
            EventBus.OnGameStageStarted += StartNextStage;
            // Placing a room adds its spawn points here, which raises the number of turns the
            // level needs.
            EventBus.OnRoomAdded += AddEnemySpawn;
        }

        private void UnsubscribeDependencies()
        {
            EventBus.OnCheckWinLoose -= OnCheckWinLoose;
            EventBus.OnGameStageStarted -= StartNextStage;
            EventBus.OnRoomAdded -= AddEnemySpawn;
        }

        private void FillSpawnPoints()
        {
            enemySpawnTransforms.Clear();
            if (enemySpawnParentTransform == null)
            {
                return;
            }

            foreach (Transform child in enemySpawnParentTransform)
            {
                enemySpawnTransforms.Add(child);
            }
        }

        private void SpawnMainCharacter()
        {
            mainCharacter = Instantiate(mainCharacterPrefab, mainCharacterSpawn.position, Quaternion.identity);
        }

        private void SpawnEnemyCharacter()
        {
            var currentEnemies = enemies.Count;
            // The k-th ghost takes the k-th spawn point, the same index respawn uses. With N
            // points ghosts appear on turns 2, 4 .. 2N, so the index stays in range.
            enemies.Add(Instantiate(enemyCharacterPrefab, enemySpawnTransforms[currentEnemies].position, Quaternion.identity));
            // UpdateTurn runs first, so the ghost spawned in turn 2 is named Ghost_2.
            enemies.Last().name = $"Ghost_{currentTurn}";
        }
        public void AddEnemySpawn(List<Transform> spawnTransforms)
        {
            foreach (var spawn in spawnTransforms)
            {
                // These arrive as children of a placed tile that may have been turned, so their
                // rotation is reset.
                spawn.rotation = Quaternion.identity;
                enemySpawnTransforms.Add(spawn);
            }
        }

        // Helpers
        BaseCharacter cast(GameObject obj)
        {
            // The component found must derive from BaseCharacter, or the cast throws.
            return (BaseCharacter)obj.GetComponent<IGameCharacter>();
        }

        MainCharacter mainChar()
        {
            return mainCharacter.GetComponent<MainCharacter>();
        }

        // Game management

        private void UpdateTurn()
        {
            currentTurn++;
        }

        #region States Changes
        private void StartMainCharacterTurn(bool Restart = false)
        {
            currentState = GameState.MainCharacterTurn;
            currentFrame = 0;

            // Kept so that, after a ghost turn, that ghost's recording can be handed to its
            // replayer below.
            var _playerController = playerController;
            // The constructor also attaches this recorder to the heroine, replacing any replayer;
            // on a restart it drops the failed attempt's recording.
            playerController = new PlayerController(mainChar());
            cameraFollow.SetFollowMode(mainChar().transform);

            // A restart keeps the turn number and every replayer, which go back to frame 0 with
            // the counter.
            if (Restart) return;

            UpdateTurn();

            var lastControlledEnemy = getLastControlledEnemy();
            // If not restart: let the last enemy repeat your actions
            if (lastControlledEnemy != null)
            {
                // This is the recorder from the ghost turn that just ended, so its recording
                // becomes that ghost's replay.
                var recordedActions = _playerController.GetRecordedActions();
                computerController = new ComputerController(lastControlledEnemy, recordedActions);
                computerControllers.Add(computerController);
            }

            EventBus.TriggerOnStartMainCharTurn();
        }

        private void StartEnemyCharacterTurn(bool Restart = false)
        {
            currentState = GameState.EnemyCharacterTurn;
            currentFrame = 0;

            if (!Restart)
            {
                UpdateTurn();
                SpawnEnemyCharacter();
                // Must come before playerController is replaced below, so the heroine replays the
                // turn she just won.
                computerController = new ComputerController(mainChar(), playerController.GetRecordedActions());
            }

            // Also runs on a restart: a fresh recorder for the newest ghost, while the heroine
            // keeps her replay.
            playerController = new PlayerController(getLastControlledEnemy());
            cameraFollow.SetFollowMode(getLastControlledEnemy().transform);
            EventBus.TriggerOnStartEnemyTurn();
        }
        #endregion

        #region WinLoose Checks

        // Reset positions of objects for next iteration
        private void respawn()
        {
            // Transform positions reset
            mainCharacter.GetComponent<Transform>().position = mainCharacterSpawn.position;
            mainChar()._Reset();
            for (int i = 0; i < enemies.Count; i++)
            {
                // Each ghost returns to the spawn point it was created at, by matching index.
                enemies[i].GetComponent<Transform>().position = enemySpawnTransforms[i].position;
                cast(enemies[i])._Reset();
            }
        }

        private bool girl_wins()
        {
            if (mainChar().IsAlive && mainChar().isWin)
            {
                return true;
            }

            return false;
        }

        private bool ghost_wins()
        {
            return !mainChar().IsAlive;
        }


        /// <summary>
        /// A win means the side played live succeeded: in a heroine turn she is alive with the key,
        /// in a ghost turn she is dead.
        /// </summary>
        private bool playerWins()
        {
            switch (currentState)
            {
                case GameState.MainCharacterTurn:
                    {
                        var girlWins = girl_wins();
                        if (girlWins)
                        {
                            EventBus.TriggerGirlWin();
                        }
                        return girlWins;
                    }
                    
                case GameState.EnemyCharacterTurn:
                    {
                        var ghostWins = ghost_wins();
                        if (ghostWins)
                        {
                            EventBus.TriggerEnemyWin();
                        }
                        return ghostWins;
                    }
                    
                default:
                    throw new InvalidOperationException($"Unexpected game state: {currentState}");
            }
        }


        private bool playerLoses()
        {
            switch (currentState)
            {
                case GameState.MainCharacterTurn:
                    {
                        var ghostWins = ghost_wins();
                        if (ghostWins)
                        {
                            EventBus.TriggerGirlLoose();
                        }
                        return ghostWins;
                    }
                case GameState.EnemyCharacterTurn:
                    {
                        var girlWon = girl_wins();
                        // In a ghost turn the attempt fails if the heroine still reaches the key
                        // alive or the live ghost is dead.
                        var girlLost = !getLastControlledEnemy().IsAlive;

                        bool girlLooses = girlWon || girlLost;
                        
                        if (girlLooses)
                        {
                            EventBus.TriggerEnemyLoose();
                        }
                        return girlWon || girlLost;
                    }
                default:
                    throw new InvalidOperationException($"Unexpected game state: {currentState}");
            }
        }

        private bool levelComplete()
        {
            // Example with two spawn points: turns run heroine 1, ghost 2, heroine 3, ghost 4,
            // heroine 5, and a win in turn 5 meets 2*2+1. Ghost turns are even, so only a heroine
            // win completes the level.
            return currentTurn == enemySpawnTransforms.Count*2 + 1;
        }

        private void OnCheckWinLoose()
        {
            // Loss is judged first, so in a ghost turn a dead ghost restarts the turn even if the
            // heroine is dead too.
            if (playerLoses())
            {
                RestartIteration();
                EventBus.TriggerPlayerLoose();
                return;
            }

            // No outcome yet, so the current turn goes on.
            if (!playerWins())
            {
                return;
            }

            EventBus.TriggerPlayerWin();
            if (levelComplete())
            {
                OnLevelComplete();
            }
            else
            {
                NextTurn();
            }
        }


        private void OnLevelComplete()
        {
            // The level waits with everyone hidden until a new room is placed and raises
            // OnGameStageStarted.
            EventBus.TriggerGameStageEnded();
            cameraFollow.SetFreeMode();
            HideAllCharacters();
        }

        #endregion

        #region Next Iteration
        private void NextTurn()
        {
            switch (currentState)
            {
                case GameState.MainCharacterTurn:
                    StartEnemyCharacterTurn();
                    break;
                case GameState.EnemyCharacterTurn:
                    StartMainCharacterTurn();
                    break;
                default:
                    throw new InvalidOperationException($"Unexpected game state: {currentState}");
            }
            // Runs after the switch, so the new ghost and every replayer start from their spawn
            // positions at frame 0.
            respawn();
        }

        private void StartNextStage()
        {
            // Replays the current turn from its start; the room that raised this has already added
            // its spawn points, so the level now needs more turns.
            RestartIteration();
            cameraFollow.SetFollowMode(mainChar().transform);
            ShowAllCharacters();
        }

        private void RestartIteration()
        {
            switch (currentState)
            {
                case GameState.MainCharacterTurn:
                    StartMainCharacterTurn(true);
                    break;
                case GameState.EnemyCharacterTurn:
                    StartEnemyCharacterTurn(true);
                    break;
                default:
                    throw new InvalidOperationException($"Unexpected game state: {currentState}");
            }
            respawn();
        }
        #endregion

       
        private void HideAllCharacters()
        {
            mainCharacter.SetActive(false);
            foreach (var enemy in enemies)
            {
                enemy.SetActive(false);
            }
        }

        private void ShowAllCharacters()
        {
            mainCharacter.SetActive(true);
            foreach (var enemy in enemies)
            {
                enemy.SetActive(true);
            }
        }


        private void OnDestroy()
        {
            UnsubscribeDependencies();
        }
    }
}
