/*
 * Gives a Toggle its palette colors once in Awake and sends hover and click events to EventBus.
 * Interactable is checked on each event, so a toggle disabled later, for example by
 * UpgradeToggle.CheckCost, stops sending events at once.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class UIToggle : MonoBehaviour, IPointerEnterHandler, IPointerClickHandler {
    private Toggle toggle; 	

    private void Awake() {
        toggle = GetComponent<Toggle>();
        ApplyColorsFromPalette();
    }

    public void OnPointerEnter(PointerEventData eventData) {
        if (toggle.interactable) {
            EventBus.TriggerButtonHover();
        }
    }

    public void OnPointerClick(PointerEventData eventData) {
        if (toggle.interactable) {
            EventBus.TriggerButtonClick();
        }
    }

    /// <summary>
    /// ColorBlock is a struct, so it is copied, edited and assigned back. The selected color reuses
    /// the hover color, and without a palette manager the inspector colors stay.
    /// </summary>
    private void ApplyColorsFromPalette() {
        var colorPaletteManager = ServiceLocator.Get<ColorPaletteManager>();
        if (colorPaletteManager == null) {
            Debug.LogWarning("ColorPaletteManager not available, using default colors");
            return;
        }

        var colors = toggle.colors;
        colors.normalColor = colorPaletteManager.GetColor(UIColorKey.ButtonNormal);
        colors.highlightedColor = colorPaletteManager.GetColor(UIColorKey.ButtonHover);
        colors.pressedColor = colorPaletteManager.GetColor(UIColorKey.ButtonClick);
        colors.disabledColor = colorPaletteManager.GetColor(UIColorKey.ButtonDisabled);
        colors.selectedColor = colorPaletteManager.GetColor(UIColorKey.ButtonHover);
        toggle.colors = colors;
    }
}
