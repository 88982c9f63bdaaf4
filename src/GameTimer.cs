/*
 * Runs the per-turn countdown shown as a fill bar, and its length grows with the game stage. After
 * each win or loss the timer refills, stays stopped for a short delay and then counts down; when
 * it reaches zero it stops and raises the timer-end event. Start reads the base time and the
 * per-stage increase from the progress config, tints the bar and starts the first countdown before
 * subscribing to the events.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameTimer : MonoBehaviour
{
    private float iterationTime = 10f;
    [SerializeField] private Image imageBar;

    private const float TIMER_DELAY = 0.2f;

    private float mulTime;

    private float timer;
    private bool isRunning;
    private bool waitingForInput;

    /// <summary>
    /// Also true during the delay before a countdown starts.
    /// </summary>
    public bool IsTimerEnd => !isRunning;

    /// <summary>
    /// Full countdown length for the current stage: base 10 with multiplier 0.5 at stage 4 gives 12
    /// seconds. Without a GameManager the stage counts as 0.
    /// </summary>
    private float GetMaxTime()
    {
        return iterationTime + mulTime * (GameManager.Instance?.stage ?? 0);
    }

    void Start()
    {
        ProgressManager progressManager = ServiceLocator.Get<ProgressManager>();
        iterationTime = progressManager.GetIterationTime;
        mulTime = progressManager.gameConfig.timerMultiplier;

        imageBar.color = ServiceLocator.Get<ColorPaletteManager>().GetColor(UIColorKey.ButtonHover);

        DelayedStartTimer();
        UpdateUI();
    
        SubscribeDependencies();
    }

    void Update()
    {
        if (waitingForInput && IsWASDPressed())
        {
            waitingForInput = false;
            Invoke(nameof(StartTimer), TIMER_DELAY);
        }

        if (isRunning)
        {
            timer -= Time.deltaTime;
        }

        // The check runs only while the timer is running, so the timer-end event is raised once
        // per countdown.
        if (isRunning && timer <= 0f)
        {
            StopTimer();
            EventBus.TriggerTimerEnd();
        }    

        UpdateUI();
    }

    private void SubscribeDependencies()
    {
        EventBus.OnPlayerLoose += DelayedStartTimer;
        EventBus.OnPlayerWin += DelayedStartTimer;
    }

    private void UnsubscribeDependencies()
    {
        EventBus.OnPlayerLoose -= DelayedStartTimer;
        EventBus.OnPlayerWin -= DelayedStartTimer;
    }

    public void DelayedStartTimer()
    {
        // Unity's overloaded null check reports a destroyed component as null, so an event that
        // reaches it after destruction does nothing.
        if (this == null || gameObject == null)
        {
            return;
        }

        // Setting the time before stopping keeps the bar full during the delay. StopTimer's
        // CancelInvoke drops any StartTimer still pending, so events in quick succession leave
        // only one start scheduled.
        timer = GetMaxTime();
        StopTimer();
        Invoke(nameof(StartTimer), TIMER_DELAY);
        UpdateUI();
    }

    public void StartTimer()
    {
        timer = GetMaxTime();
        isRunning = true;
    }

    private void StopTimer()
    {
        isRunning = false;
        if (gameObject != null)
        {
            // CancelInvoke with no argument cancels every pending Invoke on this component.
            CancelInvoke();
        }
    }

    private void UpdateUI()
    {
        float maxTime = GetMaxTime();
        // Fill is the remaining fraction of the stage length: 6 of 12 seconds gives 0.5.
        imageBar.fillAmount = timer / maxTime;
    }

    private bool IsWASDPressed()
    {
        // True on the frame that W, A, S, D, F or Space is pressed.
        return Input.GetKeyDown(KeyCode.W) ||
            Input.GetKeyDown(KeyCode.A) ||
            Input.GetKeyDown(KeyCode.S) ||
            Input.GetKeyDown(KeyCode.D) ||
            Input.GetKeyDown(KeyCode.F) ||
            Input.GetKeyDown(KeyCode.Space);
    }
    
    void OnDestroy()
    {
        StopTimer();
        UnsubscribeDependencies();
    }
}
