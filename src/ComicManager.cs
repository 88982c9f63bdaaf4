/*
 * Plays a cutscene made of chapters of steps, where each step toggles GameObjects and can swap
 * Image sprites. A step advances when its timer runs out or on a left click, both handled in
 * Update through NextStep. After a chapter's last step, the next button appears, or the finish
 * button on the last chapter. The next button hides the chapter's activated objects and starts the
 * following chapter. The finish button loads the scene chosen by destination. currentChapterIndex,
 * currentStepIndex, timer and isChapterComplete are the shared state that all of these read.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

/// <summary>
/// One edit applied when a step starts: it sets target active or inactive and, if sprite is set,
/// replaces the sprite on the target's Image.
/// </summary>
[System.Serializable]
public class Change
{
    public GameObject target;
    public bool active;
    public Sprite sprite;
}

/// <summary>
/// A duration above zero auto-advances after that many scaled seconds; zero or less means only a
/// click advances.
/// </summary>
[System.Serializable]
public class Step
{
    public float duration;
    public List<Change> changes;
}

[System.Serializable]
public class Chapter
{
    public string chapterName;
    public Step[] steps;
}

public class ComicManager : MonoBehaviour
{
    [SerializeField] private Chapter[] chapters;
    
    private int currentChapterIndex = 0;
    /// <summary>
    /// -1 means no step has been shown yet, so GetCurrentStep returns null and the first NextStep
    /// goes to step 0.
    /// </summary>
    private int currentStepIndex = -1;
    
    [SerializeField] private ComicDestination destination = ComicDestination.Game;

    private float timer = 0;
    /// <summary>
    /// Tracks objects turned on during the current chapter, so NextChapter can turn them all off
    /// again.
    /// </summary>
    private List<GameObject> activeObjectsInChapter = new List<GameObject>();
    private bool isChapterComplete = false;
    [SerializeField] private Button nextButton;
    [SerializeField] private Button finishButton;
    
    void Start()
    {
        if (chapters != null && chapters.Length > 0)
        {
            StartChapter(0);
        }
        
        // Update counts step timers down with scaled Time.deltaTime, so timeScale must be 1 for
        // timed steps to advance.
        Time.timeScale = 1f;
        nextButton.onClick.AddListener(NextChapter);
        finishButton.onClick.AddListener(OnCompleteCutScene);
        finishButton.gameObject.SetActive(false);
    }
    
    void Update()
    {
        if (isChapterComplete)
            return;
        
        if (timer > 0)
        {
            timer -= Time.deltaTime;
            if (timer <= 0)
            {
                NextStep();
            }
        }
        
        // Clicks advance only while a valid step is shown; the early return above also blocks them
        // once the chapter is complete.
        if (Input.GetMouseButtonDown(0) && GetCurrentStep()!= null)
        {
            NextStep();
        }
    }
    
    public void NextStep()
    {
        if (isChapterComplete) return;
        
        // The event fires before the bounds check, so it also fires on the call that ends the
        // chapter.
        EventBus.TriggerComicFrameChanged();
        
        Chapter currentChapter = chapters[currentChapterIndex];
        int nextStepIndex = currentStepIndex + 1;
        
        // For example, with 3 steps and current index 2, the next index 3 is not below 3, so the
        // chapter completes.
        if (nextStepIndex < currentChapter.steps.Length)
        {
            GoToStep(currentChapterIndex, nextStepIndex);
        }
        else
        {
            CompleteChapter();
        }
    }

    public void NextChapter()
    {
        // This does nothing on the last chapter. Objects are reset and the button hidden before
        // the index moves on.
        if (currentChapterIndex < chapters.Length - 1)
        {
            ResetCurrentChapterObjects();
            HideCurrentButton();
            
            currentChapterIndex++;
            StartChapter(currentChapterIndex);
        }
    }
    
    private void StartChapter(int chapterIndex)
    {
        currentChapterIndex = chapterIndex;
        Chapter chapter = chapters[chapterIndex];
        isChapterComplete = false;
        
        if (nextButton != null)
            nextButton.gameObject.SetActive(false);
        
        // A chapter with null or empty steps applies nothing and leaves the step index unchanged.
        if (chapter.steps != null && chapter.steps.Length > 0)
        {
            GoToStep(chapterIndex, 0);
        }
    }
    
    private void GoToStep(int chapterIndex, int stepIndex)
    {
        currentStepIndex = stepIndex;
        Step step = chapters[chapterIndex].steps[stepIndex];
        
        ApplyStep(step);
        
        timer = step.duration > 0 ? step.duration : 0;
    }
    
    private void ApplyStep(Step step)
    {
        foreach (Change change in step.changes)
        {
            // Null targets are skipped.
            if (change.target == null) continue;
            
            change.target.SetActive(change.active);
            
            // Only activated objects are recorded, each once; an object deactivated by a later
            // change stays in the list.
            if (change.active && !activeObjectsInChapter.Contains(change.target))
            {
                activeObjectsInChapter.Add(change.target);
            }
            
            if (change.sprite != null)
            {
                // The sprite swap affects only targets that have a UI Image; other targets are
                // left as they are.
                Image image = change.target.GetComponent<Image>();
                if (image != null)
                {
                    image.sprite = change.sprite;
                }
            }
        }
    }
    
    private void CompleteChapter()
    {
        isChapterComplete = true;
        Chapter completedChapter = chapters[currentChapterIndex];
        
        // With 3 chapters, index 0 or 1 shows the next button and index 2 shows the finish button.
        if (currentChapterIndex < chapters.Length - 1)
        {
            nextButton.gameObject.SetActive(true);
        }
        else
        {
            finishButton.gameObject.SetActive(true);
        }
    }
    
    private void HideCurrentButton()
    {
        if (currentChapterIndex < chapters.Length)
        {
            Chapter currentChapter = chapters[currentChapterIndex];
            if (nextButton != null)
                nextButton.gameObject.SetActive(false);
        }
    }
    
    private Step GetCurrentStep()
    {
        if (currentChapterIndex >= chapters.Length)
            return null;
            
        Chapter currentChapter = chapters[currentChapterIndex];
        // Before the first step (index -1), or past the end, this returns null.
        if (currentStepIndex < 0 || currentStepIndex >= currentChapter.steps.Length)
            return null;
            
        return currentChapter.steps[currentStepIndex];
    }
    
    private void ResetCurrentChapterObjects()
    {
        foreach (GameObject obj in activeObjectsInChapter)
        {
            if (obj != null)
            {
                obj.SetActive(false);
            }
        }
        activeObjectsInChapter.Clear();
    }
    #region CompleteCutscene
    public void OnCompleteCutScene()
    {
        // Any destination not listed here loads nothing.
        switch (destination)
        {
            case ComicDestination.MainMenu:
                SceneLoader.OpenMenu();
                break;
            case ComicDestination.Tutorial:
                SceneLoader.StartTutorial();
                break;
            case ComicDestination.Game:
                SceneLoader.StartGame();
                break;
            case ComicDestination.Titres:
                SceneLoader.StartTitres();
                break;
        }
    }
    #endregion
    
    void OnDestroy()
    {
        // Clears the runtime listeners that Start added to both buttons.
        nextButton.onClick.RemoveAllListeners();
        finishButton.onClick.RemoveAllListeners();
    }
}
