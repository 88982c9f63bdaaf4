/*
 * Shows a row of fear icons whose lit count follows a loss score: each player loss adds one, each
 * win removes one down to zero, and going past the configured maximum resets the score and ends
 * the game. Start reads the maximum from the game config, subscribes to the win and loss events,
 * builds one icon per point and colours them. OnDestroy removes the subscriptions.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FearProgress : MonoBehaviour
{
    /// <summary>
    /// Number of icons built, and the highest score allowed before the game ends.
    /// </summary>
    private int maxFearCount;

    private Color activeColor = Color.white;
    private Color inactiveColor = Color.black;
    [SerializeField] private GameObject iconPrefab;
    [SerializeField] private Transform iconsContainer;

    private List<Image> icons = new ();
    private int looseScore;

    void Start()
    {
        looseScore = 0;

        maxFearCount = ServiceLocator.Get<ProgressManager>().gameConfig.fearProgress;
    
        SubscribeDependencies();
        CreateIcons();
        UpdateUI();
    }
    
    private void SubscribeDependencies()
    {
        EventBus.OnPlayerLoose += OnPlayerLoose;
        EventBus.OnPlayerWin += OnPlayerWin;
    }

    private void UnsubscribeDependencies()
    {
        EventBus.OnPlayerLoose -= OnPlayerLoose;
        EventBus.OnPlayerWin -= OnPlayerWin;
    }

    private void UpdateUI()
    {
        for (int i = 0; i < icons.Count; i++)
        {
            // Icons whose index is below the score are lit: with score 2 and four icons, icons 0
            // and 1 use activeColor and icons 2 and 3 use inactiveColor.
            icons[i].color = i < looseScore ? activeColor : inactiveColor;
        }
    }

    private void CreateIcons()
    {
        // Removes whatever the container already holds, so only the icons built here remain.
        foreach (Transform child in iconsContainer)
        {
            Destroy(child.gameObject);
        }

        icons.Clear();

        for (int i = 0; i < maxFearCount; i++)
        {
            var obj = Instantiate(iconPrefab, iconsContainer);
            // The Image is looked up on a child named Icon, not on the prefab root. An instance
            // without that child stays in the container but gets no entry in icons, so it is never
            // coloured.
            var iconChild = obj.transform.Find("Icon");
            var img = iconChild?.GetComponent<Image>();
            
            if (img != null)
            {
                icons.Add(img);
            }
            else
            {
                Debug.LogError("[FearProgress] Icon prefab must have an Image component!");
            }
        }
    }

    void OnPlayerWin()
    {
        // Wins never push the score below zero.
        if (looseScore != 0)
        {
            looseScore--;
        }

        UpdateUI();
    }

    void OnPlayerLoose()
    {
        looseScore++;

        // The game ends only when the score goes past the maximum: with a maximum of 3, three
        // losses light all three icons and the fourth ends the game.
        if (looseScore > maxFearCount)
        {
            looseScore = 0;
            EventBus.TriggerGameEnd();
        }

        UpdateUI();
    }
    
    void OnDestroy()
    {
        UnsubscribeDependencies();
    }
}
