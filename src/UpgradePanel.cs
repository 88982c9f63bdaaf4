/*
 * Builds an upgrade shop. On Start it reads the coin total from ProgressManager, deals up to three
 * upgrades at random from the serialized list as toggles in one group, and checks the first
 * affordable one. Each toggle's change handler keeps selectedUpgrade current, and the apply button
 * hands that choice to ProgressManager and restarts the game. When no upgrade shown is affordable,
 * apply is disabled and the restart button is shown instead.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;

public class UpgradePanel : MonoBehaviour, IPointerClickHandler {
    [SerializeField] private Transform buttonContainer;
    [SerializeField] private GameObject upgradePrefab;
    [SerializeField] private UpgradeList upList;
    private List<UpgradeConfig> availableUpgrades;

    [SerializeField] private Button applyButton;
    [SerializeField] private Button restartButton;

    private List<Toggle> currentToggles = new List<Toggle>();
    private ProgressManager progressManager;
    private UpgradeConfig selectedUpgrade;

    [SerializeField] private TMP_Text coinsText;
    private int coins;
    private bool canBuy;

    private void Start() {
        progressManager = ServiceLocator.Get<ProgressManager>();

        availableUpgrades = upList.Upgrades;
        
        if (applyButton != null) {
            applyButton.onClick.AddListener(ApplySelectedUpgrade);
        }
        if (restartButton != null) {
            restartButton.onClick.AddListener(SceneLoader.StartGame);
        }

        SubscribeDependencies();
        // Coins must be read before ShowRandomUpgrades, because that call uses them for CheckCost
        // and canBuy. canBuy is only meaningful once that call has run.
        coins = progressManager.gameConfig.coins;
        coinsText.text = coins.ToString();
        ShowRandomUpgrades();
        if (canBuy) {
            applyButton.interactable = true;
            restartButton.gameObject.SetActive(false);
        } else {
            applyButton.interactable = false;
            restartButton.gameObject.SetActive(true);
        }
    }

    private void SubscribeDependencies() {}

    private void UnsubscribeDependencies() {}

    /// <summary>
    /// A click anywhere on the panel moves the EventSystem selection back to the checked toggle,
    /// stopping at the first one found.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData) {
        if (currentToggles.Count > 0) {
            foreach (var toggle in currentToggles) {
                if (toggle.isOn) {
                    toggle.Select();
                    return;
                }
            }
        }
    }

    private void ShowRandomUpgrades() {
        UpgradeConfig[] randomUpgrades = GetRandomUpgrades(3);
        ShowUpgrades(randomUpgrades);
    }

    /// <summary>
    /// Partial Fisher–Yates shuffle over a copy, so the serialized list keeps its order.
    /// Random.Range with ints excludes the upper bound, so index i swaps with one from i to the
    /// end. With 5 upgrades and count 3, the first three shuffled entries are returned; with 2
    /// upgrades, only 2 are.
    /// </summary>
    private UpgradeConfig[] GetRandomUpgrades(int count) {
        var selected = new List<UpgradeConfig>(availableUpgrades);

        for (int i = 0; i < selected.Count; i++) {
            UpgradeConfig temp = selected[i];
            int randomIndex = Random.Range(i, selected.Count);
            selected[i] = selected[randomIndex];
            selected[randomIndex] = temp;
        }

        return selected.GetRange(0, Mathf.Min(count, selected.Count)). ToArray();
    }

    public void ShowUpgrades(UpgradeConfig[] upgrades) {
        if (buttonContainer == null) {
            Debug.LogError("Button container is not assigned!");
            return;
        }
        if (upgradePrefab == null) {
            Debug.LogError("upgradePrefab is not assigned!");
            return;
        }
        if (upgrades == null || upgrades.Length == 0) {
            Debug.LogWarning("No upgrades to show!");
            return;
        }

        // Old toggles are destroyed before new ones are made, so currentToggles[n] always matches
        // upgrades[n].
        foreach (var toggle in currentToggles) {
            Destroy(toggle.gameObject);
        }
        currentToggles.Clear();
        selectedUpgrade = null;

        var toggleGroup = buttonContainer.GetComponent<ToggleGroup>();

        foreach (UpgradeConfig upgrade in upgrades) {
            GameObject upgradeObj = Instantiate(upgradePrefab, buttonContainer);
            UpgradeToggle upgradeButton = upgradeObj.GetComponent<UpgradeToggle>();
            upgradeButton.SetToggleGroup(toggleGroup);
            upgradeButton.SetContent(upgrade);
            upgradeButton. CheckCost(coins, upgrade.cost);
            
            // Captured per toggle so each listener reports its own config. Switching off is
            // ignored, so the selection changes only when another toggle turns on.
            UpgradeConfig currentUpgrade = upgrade;
            upgradeButton.toggle.onValueChanged.AddListener((isOn) => {
                if (isOn) OnUpgradeSelected(currentUpgrade);
            });
            currentToggles.Add(upgradeButton.toggle);

            if (coins >= upgrade.cost) canBuy = true;
        }

        if (currentToggles.Count > 0) {
            // All toggles are reset first, then the first affordable one is checked, which also
            // fires its listener. If none is affordable, nothing is checked and apply has no
            // selection.
            currentToggles.ForEach(t => t.isOn = false);

            Toggle firstInteractable = currentToggles.Find(t => t.interactable);
            if (firstInteractable != null) {
                firstInteractable.isOn = true;
                firstInteractable.Select();
                selectedUpgrade = upgrades[currentToggles.IndexOf(firstInteractable)];
            } else {
                selectedUpgrade = null;
            }
        }

        gameObject.SetActive(true);
    }

    private void OnUpgradeSelected(UpgradeConfig upgrade) {
        selectedUpgrade = upgrade;
    }

    private void ApplySelectedUpgrade() {
        if (selectedUpgrade != null) {
            progressManager.ApplyUpgrade(selectedUpgrade);
            ClosePanel();
            SceneLoader.StartGame();
        } else {
            Debug.LogWarning("No upgrade selected!");
        }
    }

    public void ClosePanel() {
        gameObject.SetActive(false);
    }

    private void OnDestroy() {
        UnsubscribeDependencies();
    }
}
