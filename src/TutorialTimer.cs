/*
 * Runs a fixed-length turn countdown shown as a fill bar, with no stage scaling. After each win or
 * loss the timer refills, stays stopped for half a second and then counts down; reaching zero
 * stops it and raises the timer-end event. Start tints the bar from the palette and starts the
 * first countdown, and OnDestroy stops the timer and unsubscribes.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialTimer : MonoBehaviour
{
    /// <summary>
    /// Full countdown length in seconds, set in the inspector and the same for every turn.
    /// </summary>
    [SerializeField] private float iterationTime = 10f;
    [SerializeField] private Image imageBar;

    private const float TIMER_DELAY = 0.5f;

    private float timer;
    private bool isRunning;
    private bool waitingForInput;

    /// <summary>
    /// Also true during the delay before a countdown starts.
    /// </summary>
    public bool IsTimerEnd => !isRunning;

    void Start()
    {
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

        // Stopping first means the timer-end event is raised once per countdown.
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
        // Unity's overloaded null check treats a destroyed component as null, so a late event does
        // nothing.
        if (this == null || gameObject == null)
        {
            return;
        }

        // Refilling before StopTimer keeps the bar full during the delay. StopTimer's CancelInvoke
        // drops any start still pending, so repeated events leave only one start scheduled.
        timer = iterationTime;
        StopTimer();
        Invoke(nameof(StartTimer), TIMER_DELAY);
        UpdateUI();
    }

    public void StartTimer()
    {
        timer = iterationTime;
        isRunning = true;
    }

    private void StopTimer()
    {
        isRunning = false;
        if (gameObject != null)
        {
            CancelInvoke();
        }
    }

    private void UpdateUI()
    {
        // Fill is the remaining fraction: 2.5 of 10 seconds gives 0.25.
        imageBar.fillAmount = timer / iterationTime;
    }

    private bool IsWASDPressed()
    {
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
