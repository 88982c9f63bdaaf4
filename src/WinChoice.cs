using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ending-choice screen. Each button loads the matching ending comic.
/// </summary>
public class WinChoice : MonoBehaviour
{
    [SerializeField] private Button BadBtn;
    [SerializeField] private Button GoodBtn;
    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        BadBtn.onClick.AddListener(SceneLoader.StartComicWinBad);
        GoodBtn.onClick.AddListener(SceneLoader.StartComicWinGood);
    }

    /// <summary>
    /// Clears only the listeners on these two buttons, which are the ones this script added.
    /// </summary>
    private void OnDestroy()
    {
        BadBtn.onClick.RemoveAllListeners();
        GoodBtn.onClick.RemoveAllListeners();
    }
}
