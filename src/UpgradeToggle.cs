/*
 * Holds one upgrade option. SetContent fills the icon, localized description, value and cost from
 * an UpgradeConfig, and CheckCost enables the toggle only when the upgrade can be paid for.
 * Missing text or image references are skipped.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UpgradeToggle : MonoBehaviour {
    public Toggle toggle;

    [SerializeField] private Image iconImage;
    [SerializeField] private TMP_Text valueText;
    [SerializeField] private TMP_Text costText;
    [SerializeField] private TMP_Text descriptionText;

    private LocalizedText localizedDescription;

    public void SetContent(UpgradeConfig config) {
        SetIcon(config.icon);
        SetDescriptionTextKey(config.descriptionKey);
        SetValueText(config.value);
        SetCostText(config.cost);
    }

    private void SetIcon(Sprite sprite) {
        if (iconImage != null) {
            iconImage.sprite = sprite;
        }
    }

    private void SetDescriptionTextKey(string key) {
        if (descriptionText == null) return;
        
        // The LocalizedText is added on first use and reused afterwards, so the key is applied
        // through it rather than written as plain text.
        localizedDescription = descriptionText.GetComponent<LocalizedText>();
        if (localizedDescription == null) {
            localizedDescription = descriptionText.gameObject.AddComponent<LocalizedText>();
        }
        localizedDescription.SetKey(key);
    }

    private void SetValueText(float value) {
        if (valueText != null) {
            valueText.text = "+" + value;
        }
    }

    private void SetCostText(int value) {
        if (costText != null) {
            costText.text = value.ToString();
        }
    }

    public void SetToggleGroup(ToggleGroup toggleGroup) {
        toggle.group = toggleGroup;
    }

    /// <summary>
    /// Equal amounts count as affordable: 10 coins against a cost of 10 leaves the toggle
    /// interactable, while 9 coins disables it.
    /// </summary>
    public void CheckCost(int coins, int cost) {
        if (coins < cost) {
            toggle.interactable = false;
        } else {
            toggle.interactable = true;
        }
    }
}
