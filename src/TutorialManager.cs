/*
 * Drives a tutorial scene by swapping hint objects and localized text keys in response to key
 * presses and EventBus signals. The first W, A, S or D press hides the movement hint, then shows
 * the timer hint after a delay. Stage end and stage start pause or resume time and swap the
 * placement and game UI. The second stage end opens the finish panel. Game end unsubscribes
 * everything and shows the lose panel. Invoke and WaitForSeconds delays freeze while
 * Time.timeScale is 0.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;

public class TutorialManager : MonoBehaviour
{
    [SerializeField] private GameObject placement;
    [SerializeField] private LocalizedText tutorialText;
    [SerializeField] private GameObject moveHint;
    [SerializeField] private GameObject timerHint;
    [SerializeField] private GameObject dieHint;
    [SerializeField] private GameObject buildHint;
    [SerializeField] private GameObject finishPanel;
    [SerializeField] private GameObject loosePanel;
    [SerializeField] private Button finishBtn;
    [SerializeField] private Button restartBtn;
    [SerializeField] private Button playBtn;
    [SerializeField] private GameObject gameUI;

    private bool wasdTriggered = false;

    /// <summary>
    /// Counts stage-end signals. The second one opens the finish panel.
    /// </summary>
    private int buildings = 0;

    private Dictionary<string, List<GameObject>> actionObjects = new Dictionary<string, List<GameObject>>();
    private HashSet<string> executedActions = new HashSet<string>();
    /// <summary>
    /// Seconds of scaled time before hints hide and follow-up steps run.
    /// </summary>
    private float delay = 1.5f;

    void Update()
    {
        // Триггер WASD (срабатывает только один раз)
        if (!wasdTriggered)
        {
            if (Input.GetKeyDown(KeyCode.W) ||
                Input.GetKeyDown(KeyCode.A) ||
                Input.GetKeyDown(KeyCode.S) ||
                Input.GetKeyDown(KeyCode.D))
            {
                wasdTriggered = true;
                TriggerAction("WASD");
                // Shows the timer hint 1.5 seconds later. Meanwhile, the coroutine started by
                // TriggerAction hides the movement hint.
                Invoke(nameof(OnMoveEnd), delay);
            }
        }
    }

    void SubscribeDependencies()
    {
        EventBus.OnGameStageEnded += OnStageEnded;
        EventBus.OnGameStageStarted += OnStageStarted;
        EventBus.OnTimerEnd += OnTimerEnd;
        EventBus.OnPlayerWin += OnToiletReached;

        // For the same signals, these run after OnStageEnded and OnStageStarted, because handlers
        // are called in subscription order.
        EventBus.OnGameStageEnded += OnBuildStart;
        EventBus.OnGameStageStarted += OnBuildEnd;

        EventBus.OnGameEnd += OnGameOver;
    }

    void UnsubscribeDependencies()
    {
        EventBus.OnGameStageEnded -= OnStageEnded;
        EventBus.OnGameStageStarted -= OnStageStarted;
        EventBus.OnTimerEnd -= OnTimerEnd;
        EventBus.OnPlayerWin -= OnToiletReached;
        EventBus.OnPlayerWin -= OnPlayerWin;
        EventBus.OnPlayerLoose -= OnTimerEnd;
        EventBus.OnPlayerLoose -= OnPlayerLoose;

        EventBus.OnGameStageEnded -= OnBuildStart;
        EventBus.OnGameStageStarted -= OnBuildEnd;

        EventBus.OnGameEnd -= OnGameOver;

        EventBus.OnStartEnemyTurn -= OnEnemyTurn;
        EventBus.OnStartEnemyTurn -= OnToiletReached;

        EventBus.OnTimerEnd -= EndTimerAction;
    }

    void Start()
    {
        // Time.timeScale is global and keeps its value across scene loads. Resetting it here
        // undoes a pause left over from a previous scene.
        SetPause(false);
        SubscribeDependencies();
        OnStageStarted();
        // Регистрация объектов и их условий выполнения
        RegisterAction("WASD", moveHint);
        RegisterAction("timer", timerHint);
        RegisterAction("die", dieHint);

        finishPanel.SetActive(false);
        loosePanel.SetActive(false);
        buildHint.SetActive(false);

        // RegisterAction has just hidden the movement hint, so it must be shown again after
        // registration.
        moveHint.SetActive(true);
        ChangeText("tutorial1");

        finishBtn.onClick.AddListener(() => SceneLoader.StartComicStart());
        playBtn.onClick.AddListener(() => SceneLoader.StartComicStart());
        restartBtn.onClick.AddListener(() => SceneLoader.ReloadCurrentScene());
    }

    // Добавление объектов в систему с указанием ID триггера
    public void RegisterAction(string actionId, GameObject obj)
    {
        if (!actionObjects.ContainsKey(actionId))
        {
            actionObjects[actionId] = new List<GameObject>();
        }

        if (!actionObjects[actionId].Contains(obj))
        {
            actionObjects[actionId].Add(obj);
        }

        obj.SetActive(false); // Скрыть до вызова
    }


    void OnMoveEnd()
    {
        tutorialText.SetKey("tutorial2");

        timerHint.SetActive(true);
    }

    void OnTimerEnd()
    {
        tutorialText.SetKey("tutorial3");

        dieHint.SetActive(true);
    }

    void OnPlayerLoose()
    {
        tutorialText.SetKey("tutorial6");

        dieHint.SetActive(true);

        // Unsubscribes itself, so the lose message shows only once per subscription.
        EventBus.OnPlayerLoose -= OnPlayerLoose;
    }

    void OnPlayerWin()
    {
        tutorialText.SetKey("tutorial5");
        dieHint.SetActive(false);
    }
    void OnEnemyTurn()
    {
        tutorialText.SetKey("tutorial7");
        dieHint.SetActive(false);

        EventBus.OnStartEnemyTurn -= OnEnemyTurn;
    }

    void OnBuildStart()
    {
        timerHint.SetActive(false);
        dieHint.SetActive(false);

        buildHint.SetActive(true);

        buildings++;
        // Example: the first stage end makes buildings 1. The second makes it 2 and shows the
        // finish panel.
        if(buildings >= 2) { FinishTutorial(); }

        // Subscribed again on every stage end. OnEnemyTurn removes itself after it runs.
        EventBus.OnStartEnemyTurn += OnEnemyTurn;
    }

    void OnBuildEnd()
    {
        tutorialText.SetKey("tutorial5");

        buildHint.SetActive(false);
    }

    void OnToiletReached() 
    {
        // Cancels pending HideAfterDelay coroutines, leaving their objects as they are. Invoke
        // calls are not coroutines and still run.
        StopAllCoroutines();
        tutorialText.SetKey("tutorial4");

        timerHint.SetActive(false);
        dieHint.SetActive(false);

        EventBus.OnStartEnemyTurn -= OnToiletReached;
        EventBus.OnPlayerWin -= OnToiletReached;

        // From here on, a win or a loss shows its own message instead of rerunning this method.
        EventBus.OnPlayerWin += OnPlayerWin;
        EventBus.OnPlayerLoose += OnPlayerLoose;
    }

    void ChangeText(string key)
    {
        tutorialText.SetKey(key);
    }

    void EndTimerAction()
    {
        TriggerAction("timer");
        EventBus.OnTimerEnd -= EndTimerAction;
        Invoke(nameof(OnToiletReached), delay);
    }

    void FinishTutorial()
    {
       finishPanel.SetActive(true);
    }

    // Триггер выполнения действия
    public void TriggerAction(string actionId)
    {
        // An id with no registered objects is not recorded. It can still fire later, once it has
        // been registered.
        if (executedActions.Contains(actionId))
        {
            return;
        }

        if (actionObjects.TryGetValue(actionId, out var objects))
        {
            executedActions.Add(actionId);

            foreach (var obj in objects)
            {
                if (obj != null)
                {
                    StartCoroutine(HideAfterDelay(obj, delay));
                }
            }
        }
    }

    void OnStageEnded()
    {
        SetPause(true);

        placement.SetActive(true);
        gameUI.SetActive(false);
    }

    void OnStageStarted()
    {
        SetPause(false);

        placement.SetActive(false);
        gameUI.SetActive(true);
    }

    public void SetPause(bool is_pause)
    {
        if (!is_pause) 
        {
            Time.timeScale = 1f;
        }
        else
        {
            // At 0, Update still runs, but Invoke and WaitForSeconds stop counting.
            Time.timeScale = 0f;
        }
    }
    IEnumerator HideAfterDelay(GameObject obj, float delay)
    {
        yield return new WaitForSeconds(delay);

        if (obj != null)
        {
            obj.SetActive(false);
        }
    }

    void OnGameOver()
    {
        // Unsubscribing first keeps later stage or win signals from changing the panels shown
        // here.
        UnsubscribeDependencies();
        OnStageEnded();
        loosePanel.SetActive(true);
    }

    private void OnDestroy()
    {
        // EventBus is static, so handlers left subscribed would keep being called on this
        // destroyed component.
        UnsubscribeDependencies();
        finishBtn.onClick.RemoveAllListeners();
        playBtn.onClick.RemoveAllListeners();
        restartBtn.onClick.RemoveAllListeners();
    }

    public static TutorialManager Instance { get; private set; }

    private void Awake()
    {
        // A second TutorialManager destroys its whole GameObject, and the first stays as Instance.
        if (Instance == null)
            Instance = this;
        else
            Destroy(gameObject);
    }

}
